/*
 * Runs automated test fixtures found by reflection and writes their results as a JUnit XML report.
 * Selected fixture types are queued. Each fixture gets one GameObject for its one-time setup, and
 * each of its test cases then runs on a fresh GameObject of its own. Completion callbacks chain
 * the work: a finished test starts the next test, and an empty test queue moves on to the next
 * fixture. When no fixtures remain, Finish writes the report and either stops or starts another
 * pass, depending on elapsed real hours. The queues and Current* properties are shared state, and
 * TestManagerGUI draws them every frame.
 */
using Assets.Scripts.AutomatedTesting;
using Assets.Scripts.AutomatedTesting.Reports;
using Assets.Scripts.Platform;
using Assets.Scripts.Records;
using Assets.Scripts.Services;
using Assets.Scripts.Settings;
using Assets.Scripts.Stats;
using InControl;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using log4net;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.XR;

using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace Assets.Scripts.AutomatedTesting
{
	public class TestManager : MonoBehaviour
	{
		/// <summary>
		/// State is NotStarted until RunTests begins. It becomes Complete only when Finish decides
		/// not to repeat.
		/// </summary>
		public enum TestManagerStateEnum { NotStarted, RunningTests, Complete };

		public bool DrawOnGUI = true;
		public bool WriteJUnitReport = true;
		public bool WaitForVR;
		[Range(0.01f, 30f)]
		public float TimeScale = 1f;
		/// <summary>
		/// StopAfter is measured in hours. A negative value repeats forever. Zero stops after one
		/// pass, and a positive value repeats until that many real hours have elapsed.
		/// </summary>
		public float StopAfter;
		public bool ExitOnCompletion;
		[Tooltip("Write out profiler data for each test. WARNING! This writes out a LOT of data (~100s of MB per test)")]
		public bool CaptureProfilerData;
		[Tooltip("Override the head-tracking behaviour in VR by undoing the automatic changes to camera transforms.")]
		public bool DisableHeadTracking;

		/// <summary>
		/// Entries are compared with Type.Name, so they must be simple class names without a
		/// namespace.
		/// </summary>
		public List<string> TestFixturesToExecute;

		/// <summary>
		/// Assigned once in Awake. TimeoutCoroutine and the GUI depend on it being set.
		/// </summary>
		public static TestManager Instance;


		protected static ILog logger = LogManager.GetLogger(typeof(TestManager));

		public Type CurrentTestFixture { get; protected set; }

		public TestCase CurrentTestCase { get; protected set; }

		public float StartTime { get; protected set; }

		public DateTime StartTimestamp { get; protected set; }

		public DateTime EndTimestamp { get; protected set; }

		public int TestCasesCompleted { get; protected set; }

		public TestManagerStateEnum State { get; protected set; }

		/// <summary>
		/// Holds the fixtures still to run in this pass. Repeated passes refill it in
		/// RunTestFixtures.
		/// </summary>
		protected Queue<Type> testFixtureTypes = new Queue<Type>();
		/// <summary>
		/// Holds the cases of the current fixture still to run. It is cleared when each fixture
		/// starts.
		/// </summary>
		protected Queue<TestCase> testCases = new Queue<TestCase>();
		/// <summary>
		/// Owns the component that ran one-time setup. It is destroyed when all of the fixture's
		/// cases end.
		/// </summary>
		protected GameObject currentTestFixtureGO;

		/// <summary>
		/// Rebuilt at the start of every pass, so each written report covers only the latest pass.
		/// </summary>
		protected TestSuiteReport fullReport;

		/// <summary>
		/// Builds the manager from code. The fields are set right after AddComponent, and Start,
		/// which Unity calls later, reads them. When profiling is on, the time scale keeps its
		/// default of 1.
		/// </summary>
		public static void RunAutomatedTests(List<string> testFixtureNames, bool waitForVR, bool captureProfilerData, bool continueRunningAfterCompletion, float stopAfter, float timeScale = 6)
		{
			var testManagerGO = new GameObject("TestManager");
			var testManager = testManagerGO.AddComponent<TestManager>();
			testManager.WaitForVR = waitForVR;
			testManager.DrawOnGUI = true;
			testManager.StopAfter = stopAfter;
			testManager.ExitOnCompletion = !continueRunningAfterCompletion;
			testManager.TestFixturesToExecute = testFixtureNames;
			testManager.DisableHeadTracking = true;
			testManager.CaptureProfilerData = captureProfilerData;
			if (!testManager.CaptureProfilerData)
			{
				testManager.TimeScale = timeScale;
			}
		}

		void Awake()
		{
			// A second instance throws instead of replacing the first.
			if(Instance != null)
			{
				throw new Exception("Only one TestManager should be instantiated!");
			}
			// Keeps the manager and the coroutines it owns alive across scene loads that happen
			// during tests.
			DontDestroyOnLoad(gameObject);
			Instance = this;

			// The status overlay is added only when profiler data is not being captured.
			if (!CaptureProfilerData)
			{
				var testManagerGUI = gameObject.AddComponent<TestManagerGUI>();
				testManagerGUI.TestManager = this;
			}
		}

		IEnumerator Start()
		{
			if (DisableHeadTracking && XRSettings.enabled)
			{
				gameObject.AddComponent<DisableTracking>();
			}
			// Services are disabled and tests start only after VR mode, if required, and InControl
			// input are ready.
			yield return WaitForInput();
			// Only exceptions thrown synchronously by DisableServices or RunTests arrive here.
			// Failures inside started coroutines do not.
			try
			{
				DisableServices();
				RunTests();
			}
			catch (Exception e)
			{
				logger.ErrorFormat("Error in TestManager: {0}\n{1}\n{2}", e.Message, e.Source, e.StackTrace);
				// Finish still writes the report. Depending on StopAfter, it may also start
				// another pass.
				Finish();
			}
		}

		protected IEnumerator WaitForInput()
		{
			logger.Debug("WaitForInput");
			if (WaitForVR)
			{
				logger.Debug("Waiting until VR mode has been activated because the -waitForVR argument was passed.");
				// Polls once per frame until the platform reports VR mode.
				while (!AbstractPlatformUtil.Instance.IsVRMode())
				{
					yield return new WaitForEndOfFrame();
				}
			}

			while (!InputManager.IsSetup)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		protected void RunTests()
		{
			if(Time.timeScale != TimeScale)
			{
				Time.timeScale = TimeScale;
			}
			StartTimestamp = DateTime.Now;
			// Real time is recorded because it is unaffected by Time.timeScale, so StopAfter
			// counts wall-clock hours.
			StartTime = Time.realtimeSinceStartup;
			State = TestManagerStateEnum.RunningTests;
			RunTestFixtures();
		}

		protected void DisableServices()
		{
			logger.Debug("Disabling Stat changes, Best Records, and LeaderboardRequests.");
			// These flags are set here and never cleared anywhere in this class.
			StatsManager.Instance.DisableStatChanges = true;
			RecordManager.Instance.DisableBestRecords = true;
			AbstractServices.Instance.LeaderboardMediator.DisableLeaderboardRequests = true;
		}

		protected void RunTestFixtures()
		{
			fullReport = new TestSuiteReport()
			{
				Name = "All Test Fixtures"
			};
			var testFixtures = FindAllTestFixturesInAssembly();

			// Fixtures are queued in the requested order. Unknown names are skipped silently, and
			// a repeated name is queued twice.
			if (TestFixturesToExecute != null && TestFixturesToExecute.Count > 0)
			{
				foreach (var desiredTestFixtureName in TestFixturesToExecute)
				{
					var foundTestFixture = testFixtures.Find(t => t.Name.Equals(desiredTestFixtureName));
					if (foundTestFixture != null)
					{
						testFixtureTypes.Enqueue(foundTestFixture);
					}
				}
			}
			else
			{
				logger.ErrorFormat("No test fixtures specified!");
			}

			// An Error entry is placed in the report. RunNextTestFixture then finds the queue
			// empty and calls Finish at once.
			if (testFixtureTypes.Count == 0)
			{
				logger.ErrorFormat("No test fixtures found!");
				fullReport.TestReports.Add(new TestReport()
				{
					Name = "No test fixtures found",
					Result = TestReport.ResultEnum.Error
				});
			}
			logger.DebugFormat("Running all selected TestFixtures ({0} found)", testFixtureTypes.Count);
			RunNextTestFixture();
		}

		protected void RunNextTestFixture()
		{
			// Called again by FinishTestFixture, which forms a chain that runs one fixture at a
			// time.
			if (testFixtureTypes.Count > 0)
			{
				StartCoroutine(RunTestFixture(testFixtureTypes.Dequeue()));
			}
			else
			{
				logger.Debug("All TestFixtures complete!");
				Finish();
			}
		}

		protected void Finish()
		{
			if (WriteJUnitReport)
			{
				try
				{
					// Written to the same path on every pass, so a later pass overwrites the
					// earlier report.
					var junitReportPath = Path.Combine(Application.persistentDataPath, "test_report.xml");
					logger.DebugFormat("Writing XML report to \"{0}\"", junitReportPath);
					TestReportXMLWriter.WriteXML(junitReportPath, fullReport);
				}
				catch (Exception e)
				{
					logger.WarnFormat("Error writing JUnit Report: {0}\n{1}\n{2}", e.Message, e.Source, e.StackTrace);
				}
			}

			// This local holds elapsed real hours. For example, 5400 seconds gives 5400 / 60 / 60
			// = 1.5. With StopAfter 2 the run repeats, and with StopAfter 0 it stops.
			var stopAfter = (Time.realtimeSinceStartup - StartTime) / 60f / 60f;
			if (StopAfter < 0)
			{
				logger.Debug("Automated testing complete. Repeating forever...");
				RunTestFixtures();
			}
			else if (StopAfter > stopAfter)
			{
				logger.DebugFormat("Automated testing complete. Repeating because only {0} hours have elapsed", stopAfter);
				RunTestFixtures();
			}
			else
			{
				// Restores normal speed only on the final stop. Repeated passes keep the test time
				// scale.
				Time.timeScale = 1f;
				State = TestManagerStateEnum.Complete;
				EndTimestamp = DateTime.Now;
				if (ExitOnCompletion)
				{
					logger.Debug("Automated testing complete. Exiting game.");
					Application.Quit();
				}
			}
		}

		protected List<Type> FindAllTestFixturesInAssembly()
		{
			// Only the executing assembly is searched. IsSubclassOf excludes TestFixture itself.
			return Assembly.GetExecutingAssembly()
				.GetTypes()
				.Where(t => t.IsSubclassOf(typeof(TestFixture)))
				.ToList();
		}

		protected IEnumerator RunTestFixture(Type fixtureType)
		{
			CurrentTestFixture = fixtureType;
			logger.DebugFormat("Running TestFixture: {0}", fixtureType.Name);

			testCases.Clear();

			currentTestFixtureGO = new GameObject(fixtureType.FullName);

			// The fixture's one-time setup runs to completion before any of its test cases are
			// queued.
			var testFixtureComponent = (TestFixture)currentTestFixtureGO.AddComponent(fixtureType);
			yield return StartCoroutine(testFixtureComponent.PerformOneTimeSetup());

			foreach (var testCase in testFixtureComponent.GetTestCases())
			{
				testCases.Enqueue(testCase);
			}
			// Starts the first case. Every later case is started from the previous case's
			// OnComplete callback.
			RunNextTest();
		}

		protected void RunNextTest()
		{
			if (testCases.Count > 0)
			{
				CurrentTestCase = testCases.Dequeue();
				RunTest(CurrentTestFixture, CurrentTestCase);
			}
			else
			{
				// An empty case queue ends the fixture, including a fixture that has no cases at
				// all.
				FinishTestFixture();
			}
		}

		protected void FinishTestFixture()
		{
			//log all TestCases are done. we can now move on to the next TestFixture, after cleaning up from this one.
			logger.DebugFormat("All Tests in {0} complete!", CurrentTestFixture);
			// Destroys only the setup object. Each test case's own GameObject is not tracked here.
			Destroy(currentTestFixtureGO);
			RunNextTestFixture();
		}

		protected void RunTest(Type fixtureType, TestCase testCase)
		{
			logger.DebugFormat("Running Test: {0}.{1} (arg={2})", fixtureType.Name, testCase.MethodInfo.Name, testCase.Arg == null ? "None" : testCase.Arg.ToString());
			var testCaseGO = new GameObject(string.Format("{0}", testCase.MethodInfo.Name));
			// Each case gets a new component instance, so per-test fields start fresh instead of
			// carrying over from the setup instance.
			var testFixtureComponent = (TestFixture)testCaseGO.AddComponent(fixtureType);

			// The handler is global, so an error or exception logged by any code during the test
			// fails this test.
			Application.LogCallback logReceived = (logString, stackTrace, logType) =>
			{
				if(logType == LogType.Error || logType == LogType.Exception)
				{
					//Fail if we hit any Errors or Exceptions
					logger.DebugFormat("Test has logged error and failed. Destroying object {0}", testCase.MethodInfo.Name);
					testFixtureComponent.Fail(logString, stackTrace, logType);
				}
			};
			Application.logMessageReceived += logReceived;
			// Unhooking here is required. Otherwise every later test's errors would also fail this
			// already finished test.
			testFixtureComponent.OnComplete += () =>
			{
				//unhook error log monitor
				Application.logMessageReceived -= logReceived;

				//completion log
				logger.DebugFormat("Test completed: {0}.{1}", fixtureType.Name, testCase.MethodInfo.Name);
				TestCasesCompleted++;

				CurrentTestCase = null;
				RunNextTest();
			};

			// The report is added before the test starts and the same object is handed to RunTest,
			// so it appears in the suite even if the test never completes.
			var testReport = new TestReport()
			{
				ClassName = testFixtureComponent.name,
				Name = testCase.MethodInfo.Name
			};

			fullReport.TestReports.Add(testReport);
			// Started on the manager, so the coroutine belongs to the manager and not to the
			// test's GameObject.
			StartCoroutine(testFixtureComponent.RunTest(testCase, testReport));
		}

		public int GetTestFixtureCount()
		{
			// Counts only queued items. The fixture or case currently running is not included.
			return testFixtureTypes == null ? 0 : testFixtureTypes.Count;
		}

		public int GetTestCaseCount()
		{
			return testCases == null ? 0 : testCases.Count;
		}
	}
}

/// <summary>
/// Draws a one-label status overlay from the manager's state on every GUI pass.
/// </summary>
public class TestManagerGUI : MonoBehaviour
{

	public TestManager TestManager;

	protected StringBuilder statusSB = new StringBuilder(512);

	protected StringBuilder elapsedTimeSB = new StringBuilder(32);

	protected void OnGUI()
	{
		// The draw flag is read through the static Instance, while every other value comes from
		// the assigned TestManager field.
		if (TestManager.Instance.DrawOnGUI)
		{
			if (TestManager.State == TestManager.TestManagerStateEnum.NotStarted)
			{
				GUILayout.Label("[TestManager] Not started");
			}
			else
			{
				var elapsed = TimeSpan.Zero;
				switch (TestManager.State)
				{
					case TestManager.TestManagerStateEnum.RunningTests:
						elapsed = DateTime.Now - TestManager.StartTimestamp;
						break;
					case TestManager.TestManagerStateEnum.Complete:
						elapsed = TestManager.EndTimestamp - TestManager.StartTimestamp;
						break;
				}

				// Both builders are cleared and reused on each call instead of being reallocated.
				elapsedTimeSB.Remove(0, elapsedTimeSB.Length);
				// Builds zero-padded hh:mm:ss. For example, 1h 5m 9s gives "01:05:09".
				// TimeSpan.Hours excludes whole days, so 25 hours shows as "01".
				if (elapsed.Hours < 10)
				{
					elapsedTimeSB.Append("0");
				}
				elapsedTimeSB.Append(elapsed.Hours);
				elapsedTimeSB.Append(":");
				if (elapsed.Minutes < 10)
				{
					elapsedTimeSB.Append("0");
				}
				elapsedTimeSB.Append(elapsed.Minutes);
				elapsedTimeSB.Append(":");
				if (elapsed.Seconds < 10)
				{
					elapsedTimeSB.Append("0");
				}
				elapsedTimeSB.Append(elapsed.Seconds);

				statusSB.Remove(0, statusSB.Length);
				statusSB.AppendFormat("[{0}] ", TestManager.State);
				statusSB.AppendFormat("[Started: {0}] ", TestManager.StartTimestamp);
				if (TestManager.State == TestManager.TestManagerStateEnum.Complete)
				{
					statusSB.AppendFormat("[Ended: {0}] ", TestManager.EndTimestamp);
				}
				statusSB.AppendFormat("[Elapsed: {0}] ", elapsedTimeSB.ToString());
				statusSB.AppendFormat("[Test Cases Run: {0}] ", TestManager.TestCasesCompleted);
				// A negative StopAfter shows "(loop forever)" and zero shows "(no loop)". Any
				// other value is suffixed with "hrs".
				statusSB.AppendFormat("[StopAfter: {0}{1}]\n", TestManager.StopAfter, TestManager.StopAfter < 0 ? " (loop forever)" : TestManager.StopAfter == 0 ? " (no loop)" : "hrs");
				statusSB.AppendFormat("[TestFixtures] [{0} Queued] [Current: {1}]\n", TestManager.GetTestFixtureCount(), TestManager.CurrentTestFixture == null ? "None" : TestManager.CurrentTestFixture.Name);
				// Args reads "None" both when no case is running and when the case has no
				// argument.
				statusSB.AppendFormat("[TestCases] [{0} Queued] [Current: {1}] [Args: {2}]\n", TestManager.GetTestCaseCount(), TestManager.CurrentTestCase == null ? "None" : TestManager.CurrentTestCase.MethodInfo.Name, TestManager.CurrentTestCase == null || TestManager.CurrentTestCase.Arg == null ? "None" : TestManager.CurrentTestCase.Arg.ToString());
				GUILayout.Label(statusSB.ToString());
			}
		}
	}
}

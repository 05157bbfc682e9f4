/*
 * Base MonoBehaviour for automated test fixtures, whose test cases are the public methods marked
 * [Test]. RunTest starts one such method as a coroutine by name, surrounded by every [Setup] and
 * [Teardown] method, with a fresh DefuseBot attached for that run. It fills the TestReport with
 * the result, duration and captured log, and when profiler capture is on it records profiler data
 * around the test body while logging is switched off. Fail marks the report failed and destroys
 * the fixture's game object, which stops its coroutines. After each run the fixture invokes
 * OnComplete and then destroys itself.
 */
using Assets.Scripts.AutomatedTesting.Reports;
using log4net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Assets.Scripts.AutomatedTesting
{
    public class TestFixture : MonoBehaviour
    {
        public enum TestCaseStateEnum
        {
            NotStarted,
            Running,
            Passed,
            Failed,
        }

        public System.Action OnComplete;

        protected static ILog logger = LogManager.GetLogger(typeof(TestFixture));

        protected LogChecker logChecker;
        protected bool useLogChecker;
        protected float realStartTime;
        protected TestReport report;
        protected DefuseBot defuseBot;
        protected ProfilerDataRecorder profilerDataRecorder;

        protected virtual void Awake()
        {
            // Keeps the fixture alive across scene loads, so a test can change scenes without its
            // own coroutines ending.
            DontDestroyOnLoad(this.gameObject);
            if (TestManager.Instance.CaptureProfilerData)
            {
                profilerDataRecorder = this.gameObject.AddComponent<ProfilerDataRecorder>();
            }
        }

        public virtual List<TestCase> GetTestCases()
        {
            var methods = GetType().GetMethods().Where(m => Attribute.IsDefined(m, typeof(Test))).ToList();
            // Arg is left null, so each test method is started with no argument; overrides can
            // supply arguments.
            return methods.Select(m => new TestCase { MethodInfo = m }).ToList();
        }

        public IEnumerator RunTest(TestCase testCase, TestReport report)
        {

            this.report = report;
            useLogChecker = true;
            if (useLogChecker)
            {
                logChecker = new LogChecker();
            }

            realStartTime = Time.realtimeSinceStartup;
            // The result starts as Error, so a run that never reaches the end keeps Error unless
            // Fail has already set Failure.
            report.Result = TestReport.ResultEnum.Error;
            yield return null;

            string currentStateName = SceneManager.Instance == null ? "null" : SceneManager.Instance.CurrentState.ToString();
            logger.InfoFormat("Running test case \"{0}\" setup. Current scene is {1}.", testCase.MethodInfo.Name, currentStateName);

            // A new DefuseBot is created for each test; it is stopped and destroyed after
            // teardown.
            defuseBot = gameObject.AddComponent<DefuseBot>();
            yield return new WaitForEndOfFrame();

            yield return StartCoroutine(RunAllMethodsWithAttribute(typeof(Setup)));

            if (TestManager.Instance.CaptureProfilerData)
            {
                // Logging is switched off for the profiled span. It is set back to ALL after the
                // test body and in Fail.
                LogManager.GetRepository().Threshold = LogManager.GetRepository().LevelMap["OFF"];
                profilerDataRecorder.StartRecordingProfilerData(testCase.MethodInfo.Name);
            }

            currentStateName = SceneManager.Instance == null ? "null" : SceneManager.Instance.CurrentState.ToString();
            logger.InfoFormat("Setup complete. Running test case \"{0}\". Current scene is {1}.", testCase.MethodInfo.Name, currentStateName);

            //Start running the actual test
            yield return StartCoroutine(testCase.MethodInfo.Name, testCase.Arg);

            if (TestManager.Instance.CaptureProfilerData)
            {
                profilerDataRecorder.EndRecordingProfilerData();
                LogManager.GetRepository().Threshold = LogManager.GetRepository().LevelMap["ALL"];
            }

            currentStateName = SceneManager.Instance == null ? "null" : SceneManager.Instance.CurrentState.ToString();
            logger.InfoFormat("Test case complete. Running test case \"{0}\" teardown. Current scene is {1}.", testCase.MethodInfo.Name, currentStateName);

            yield return StartCoroutine(RunAllMethodsWithAttribute(typeof(Teardown)));

            // Stopping the bot's coroutines before destroying it ends any input sequences still
            // running from the test.
            defuseBot.StopAllCoroutines();
            Destroy(defuseBot);

            yield return null;

            logger.DebugFormat("Test \"{0}\" completed. Result: {1}", report.Name, report.Result);
            // Passed is set only when the run reaches this point without a recorded Fail.
            if (report.Result != TestReport.ResultEnum.Failure)
            {
                report.Result = TestReport.ResultEnum.Passed;
            }

            //Get some performance stats
            report.Duration = Time.realtimeSinceStartup - realStartTime;

            // Any exception while joining or disposing the log checker is logged at debug level
            // only. The finally block still invokes OnComplete and destroys the fixture.
            try
            {
                if (useLogChecker)
                {
                    //Finish the report
                    report.SystemOutLog = string.Join("\n", logChecker.Messages.ToArray());
                    logChecker.Dispose();
                    logChecker = null;
                }
            }
            catch (Exception e)
            {
                logger.DebugFormat("Error disposing logChecker: {0}\n{1}\n{2}", e.Message, e.Source, e.StackTrace);
            }
            finally
            {
                if (this.OnComplete != null)
                {
                    this.OnComplete();
                }
                UnityEngine.Object.Destroy(gameObject);
            }
        }

        public IEnumerator PerformOneTimeSetup()
        {
            defuseBot = gameObject.AddComponent<DefuseBot>();
            yield return new WaitForEndOfFrame();

            yield return StartCoroutine(RunAllMethodsWithAttribute(typeof(OneTimeSetup)));

            defuseBot.StopAllCoroutines();
            Destroy(defuseBot);
        }

        protected IEnumerator RunAllMethodsWithAttribute(Type attributeType)
        {
            // Reflection returns the public methods in no fixed order, so the order between
            // several methods with the same attribute is not set.
            foreach (MethodInfo method in GetType().GetMethods())
            {
                if (Attribute.IsDefined(method, attributeType))
                {
                    // Each method is started by name with this fixture as its argument, and the
                    // next starts only after it completes.
                    yield return StartCoroutine(method.Name, this);
                }
            }
        }

        /// <summary>
        /// Records the failure in the report and destroys the fixture; RunTest then leaves the test
        /// failed.
        /// </summary>
        public void Fail(string logMessage, string stackTrace, LogType logType)
        {
            if (TestManager.Instance.CaptureProfilerData)
            {
                LogManager.GetRepository().Threshold = LogManager.GetRepository().LevelMap["ALL"];
            }

            //Set the reports error values since this test failed
            logger.DebugFormat("Test {0} failed. Destroying TestFixture.", report.Name);
            // Failure survives the check near the end of RunTest, so the report stays failed.
            report.Result = TestReport.ResultEnum.Failure;
            report.ErrorMessage = logMessage;
            report.ErrorType = logType.ToString();
            report.SystemErrorLog = stackTrace;

            //Stop running. The test failed.
            if (this != null)
            {
                // Unity's overloaded equality makes this compare equal to null once the object is
                // destroyed, so the Destroy call is skipped then.
                Destroy(gameObject);
            }
        }
    }
}

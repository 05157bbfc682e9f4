using System.Collections.Generic;

namespace Assets.Scripts.AutomatedTesting.Reports
{
    /// <summary>
    /// One pass over the selected test fixtures: a test suite of the JUnit report.
    /// </summary>
    public class TestSuiteReport
    {
        public string Name { get; set; }

        public List<TestReport> TestReports { get; protected set; }

        public TestSuiteReport()
        {
            TestReports = new List<TestReport>();
        }
    }
}

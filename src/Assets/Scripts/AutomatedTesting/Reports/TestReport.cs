namespace Assets.Scripts.AutomatedTesting.Reports
{
    /// <summary>
    /// The outcome of one test case, written as one testcase entry of the JUnit report.
    /// </summary>
    public class TestReport
    {
        public enum ResultEnum
        {
            Passed,
            Failure,
            Error
        }

        /// <summary>
        /// The name of the object that ran the test.
        /// </summary>
        public string ClassName { get; set; }

        /// <summary>
        /// The test method's name.
        /// </summary>
        public string Name { get; set; }

        public ResultEnum Result { get; set; }

        /// <summary>
        /// Real seconds the test took; set only when it ran to the end.
        /// </summary>
        public float Duration { get; set; }

        /// <summary>
        /// The logged message that failed the test.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// The log type of that message, e.g. Error or Exception.
        /// </summary>
        public string ErrorType { get; set; }

        /// <summary>
        /// Stack trace of the failing message.
        /// </summary>
        public string SystemErrorLog { get; set; }

        /// <summary>
        /// Everything logged while the test ran.
        /// </summary>
        public string SystemOutLog { get; set; }
    }
}

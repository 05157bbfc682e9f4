/*
 * Static checks against the current game record. RoundResult passes if the result matches any one
 * of several values, and NumStrikes compares a count of non-null strikes. A failed check only logs
 * an error; it does not throw or stop the test.
 */
using Assets.Scripts.Records;
using log4net;
using System.Linq;

namespace Assets.Scripts.AutomatedTesting
{
    public class TestCheck
    {
        protected static ILog logger = LogManager.GetLogger(typeof(TestCheck));

        public static void RoundResult(params GameResultEnum[] expectedResults)
        {
            var record = RecordManager.Instance.GetCurrentRecord();
            bool resultFound = false;
            foreach (GameResultEnum expectedResult in expectedResults)
            {
                if (record.Result == expectedResult)
                {
                    resultFound = true;
                    break;
                }
            }
            if (!resultFound)
            {
                string expectedResultsString = string.Empty;
                foreach (GameResultEnum expectedResult in expectedResults)
                {
                    // Builds a comma-separated list with a trailing ", ", for example "A, B, " for
                    // two values. With no expected results, every check fails and logs an empty
                    // list.
                    expectedResultsString += expectedResult + ", ";
                }
                logger.ErrorFormat("RoundResult check failed. Expected: {0} Actual: {1}", expectedResultsString, record.Result);
            }
        }

        public static void NumStrikes(int expectedNumStrikes)
        {
            var record = RecordManager.Instance.GetCurrentRecord();
            var actualNumStrikes = record.Strikes.Count(x => x != null);
            if (actualNumStrikes != expectedNumStrikes)
            {
                logger.ErrorFormat("NumStrikes check failed. Expected: {0} Actual: {1}", expectedNumStrikes, actualNumStrikes);
            }
        }

    }
}

/*
 * Serializes a suite of test results into one JUnit-style XML file. WriteXML makes two passes over
 * the suite's reports. The first pass totals failures, errors and durations for the testsuite
 * attributes, and the second writes one testcase element per report. Every text taken from a
 * report goes through Clean and every time through FormatTime, so the output stays well-formed and
 * does not depend on the machine's locale.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace Assets.Scripts.AutomatedTesting.Reports
{
    /// <summary>
    /// Writes a test suite report as JUnit XML, the format build servers read: one testsuite with a
    /// testcase per test, each failure or error with its message, type and stack trace.
    /// </summary>
    public class TestReportXMLWriter
    {
        /// <summary>
        /// Writes the report to the path, replacing any file there.
        /// </summary>
        public static void WriteXML(string path, TestSuiteReport suiteReport)
        {
            // GetDirectoryName yields an empty string for a bare file name such as "report.xml",
            // meaning the current directory, which needs no creation. CreateDirectory does nothing
            // when the folder already exists.
            string directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // The tallies must be known before any testcase is written, because they are
            // attributes of the opening testsuite element. Results other than Failure and Error
            // add to neither count, but every duration adds to the total.
            int failures = 0;
            int errors = 0;
            float totalTime = 0f;
            foreach (TestReport report in suiteReport.TestReports)
            {
                if (report.Result == TestReport.ResultEnum.Failure)
                {
                    failures++;
                }
                else if (report.Result == TestReport.ResultEnum.Error)
                {
                    errors++;
                }
                totalTime += report.Duration;
            }

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // Passing false leaves out the byte-order mark, so the file starts directly with the
            // XML declaration.
            settings.Encoding = new UTF8Encoding(false);

            using (XmlWriter writer = XmlWriter.Create(path, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("testsuites");
                writer.WriteStartElement("testsuite");
                writer.WriteAttributeString("name", Clean(suiteReport.Name));
                writer.WriteAttributeString("tests", suiteReport.TestReports.Count.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("failures", failures.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("errors", errors.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("time", FormatTime(totalTime));
                // This is local time with no zone offset, formatted in the invariant culture so
                // the separators never follow the machine's settings.
                writer.WriteAttributeString("timestamp", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture));

                foreach (TestReport report in suiteReport.TestReports)
                {
                    writer.WriteStartElement("testcase");
                    writer.WriteAttributeString("classname", Clean(report.ClassName));
                    writer.WriteAttributeString("name", Clean(report.Name));
                    writer.WriteAttributeString("time", FormatTime(report.Duration));

                    // Any non-passing result gets a child element: failure for Failure and error
                    // for every other result. Its body is the cleaned error log, which is also
                    // repeated in system-err below.
                    if (report.Result != TestReport.ResultEnum.Passed)
                    {
                        writer.WriteStartElement(report.Result == TestReport.ResultEnum.Failure ? "failure" : "error");
                        writer.WriteAttributeString("message", Clean(report.ErrorMessage));
                        writer.WriteAttributeString("type", Clean(report.ErrorType));
                        writer.WriteString(Clean(report.SystemErrorLog));
                        writer.WriteEndElement();
                    }
                    // The output blocks are written only for non-empty logs, so a passing test
                    // with no output is a bare testcase element.
                    if (!string.IsNullOrEmpty(report.SystemOutLog))
                    {
                        writer.WriteElementString("system-out", Clean(report.SystemOutLog));
                    }
                    if (!string.IsNullOrEmpty(report.SystemErrorLog))
                    {
                        writer.WriteElementString("system-err", Clean(report.SystemErrorLog));
                    }
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }

        protected static string FormatTime(float seconds)
        {
            // Three decimals with a dot in every locale, so 1.5f becomes "1.500" and 0f becomes
            // "0.000".
            return seconds.ToString("0.000", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Log text may hold characters XML cannot carry (e.g. terminal escapes); they are dropped.
        /// </summary>
        protected static string Clean(string text)
        {
            // Null and empty both give an empty string, so WriteAttributeString and WriteString
            // always receive text.
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                // A valid high/low surrogate pair is copied whole and the loop skips its second
                // half. A lone surrogate fails IsXmlChar and is dropped, as are control characters
                // such as the escape U+001B, while the visible rest of a terminal sequence stays.
                if (char.IsSurrogatePair(text, i))
                {
                    sb.Append(c).Append(text[i + 1]);
                    i++;
                }
                else if (XmlConvert.IsXmlChar(c))
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}

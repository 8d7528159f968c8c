/*
 * Writes input lines to fresh temporary files, passes them to Analyse's static readers, and checks
 * the static tables and word list those readers fill.
 */
using System;
using System.IO;
using System.Threading;
using ClassLib;
using Xunit;

namespace ClassLib.Tests
{
    // One class, so the tests that share Analyse's static tables and list run one at a time.
    public class AnalyseTests
    {
        static string WriteTemp(params string[] lines)
        {
            // Each call gets its own GUID-named directory, so files written by different calls or
            // tests never collide; the "N" format leaves no hyphens in the name.
            string dir = Path.Combine(Path.GetTempPath(), "analyse-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "input.txt");
            File.WriteAllLines(file, lines);
            return file;
        }

        [Fact]
        public void ReadWebLog_FillsBothTablesAndReplacesThePreviousLog()
        {
            // A field header line plus three requests: all three requests land in dtWebLog, but
            // only the /default.aspx request survives into dtWebLogClear, while the JPG request
            // and the Googlebot request are dropped.
            string log = WriteTemp(
                "#Fields: date time s-sitename s-ip cs-method cs-uri-stem cs-uri-query s-port cs-username c-ip cs(User-Agent) sc-status sc-substatus sc-win32-status",
                "2026-12-13 10:00:01 W3SVC1 10.0.0.1 GET /default.aspx id=1 80 - 192.168.1.5 Mozilla/5.0 200 0 0",
                "2026-12-13 10:00:02 W3SVC1 10.0.0.1 GET /img/logo.JPG - 80 - 192.168.1.5 Mozilla/5.0 304 0 0",
                "2026-12-13 10:00:03 W3SVC1 10.0.0.1 GET /news.aspx - 80 - 66.249.66.1 Mozilla/5.0+(compatible;+Googlebot/2.1) 200 0 0");
            Analyse.ReadWebLog(log);
            Assert.Equal(3, Analyse.dtWebLog.Rows.Count);
            Assert.Equal(1, Analyse.dtWebLogClear.Rows.Count);
            var row = Analyse.dtWebLogClear.Rows[0];
            Assert.Equal("/default.aspx", row["访问页面"]);
            Assert.Equal("192.168.1.5", row["客户IP"]);
            Assert.Equal("Mozilla/5.0", row["UserAgent"]);
            Assert.Equal("200", row["状态"]);

            // A second one-line log leaves exactly one row in dtWebLog, so rows from the earlier
            // call are not kept.
            Analyse.ReadWebLog(WriteTemp(
                "2026-12-14 09:00:00 W3SVC1 10.0.0.1 POST /login.aspx - 443 - 192.168.1.9 curl/8.0 500 0 0"));
            Assert.Equal(1, Analyse.dtWebLog.Rows.Count);
            Assert.Equal("/login.aspx", Analyse.dtWebLogClear.Rows[0]["访问页面"]);
        }

        [Fact]
        public void ReadDangerousWords_SkipsBlankLines()
        {
            Analyse.lstDangers.Clear();
            // The empty middle line produces no entry, leaving just the two words in file order.
            Analyse.ReadDangerousWords(WriteTemp("select", "", "union"));
            Assert.Equal(new[] { "select", "union" }, Analyse.lstDangers);
        }

        [Fact]
        public void ReadDangerousWordsByThread_RunsAsThreadStart()
        {
            Analyse.lstDangers.Clear();
            // ReadDangerousWordsByThread fits the parameterized thread-start shape, taking the
            // path as an object; Join ensures the list is filled before the assertion.
            var thread = new Thread(Analyse.ReadDangerousWordsByThread);
            thread.Start(WriteTemp("drop", "exec"));
            thread.Join();
            Assert.Equal(new[] { "drop", "exec" }, Analyse.lstDangers);
        }
    }
}

/*
 * Runs the agent's upload job end to end against a Python telemetry server process. Each test gets
 * its own data home and builds the local SQLite schema there. It inserts individual and bulk
 * events, starts the server with a refusal text, and lets RMAgentManager load, upload and delete
 * rows. Results are read back from the body files the server writes, sorted by name, and from
 * fresh row counts in the same database. The constructor must run before anything touches LocalDb,
 * because the database path follows XDG_DATA_HOME, which it points at the per-test directory.
 */
using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Intel.RemoteMonitoring;
using Intel.RemoteMonitoring.Tools;
using Xunit;

namespace Agent.Tests
{
    // The agent's upload job against the telemetry stand-in (stubs/telemetry) on the port
    // of the agent's server_url setting.
    public class AgentUploadTests : IDisposable
    {
        /// <summary>
        /// Found once per test run; every test reads the schema and the server script relative to
        /// it.
        /// </summary>
        static readonly string RepoRoot = FindRepoRoot();
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own directory, database
        /// and bodies folder.
        /// </summary>
        readonly string _home = Path.Combine(Path.GetTempPath(), "agenttest_" + Guid.NewGuid().ToString("N"));
        readonly string _bodies;
        Process _server;

        public AgentUploadTests()
        {
            // LocalApplicationData (where LocalDb looks) follows XDG_DATA_HOME under Mono
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _home);
            // The server is told to write each received body into this folder, and Bodies reads
            // them back from it.
            _bodies = Path.Combine(_home, "bodies");
            string db = LocalDb.GetLocalDBLocation();
            // A fresh home has no database folder yet, and SQLite cannot create the file without
            // it.
            Directory.CreateDirectory(Path.GetDirectoryName(db));
            using (var con = new SQLiteConnection("Data Source=" + db))
            {
                con.Open();
                // Creates the events_i and events_b tables from the repository schema; the
                // connection is closed before the agent opens the same file.
                Exec(con, File.ReadAllText(Path.Combine(RepoRoot, "001_IntelRemoteMonitoring/src/Schema.sql")));
            }
        }

        public void Dispose()
        {
            // Kills the server only if this test started it and it is still running, and waits so
            // port 8085 is free for the next test.
            if (_server != null && !_server.HasExited) { _server.Kill(); _server.WaitForExit(); }
            // A failed delete is ignored so that cleanup never replaces a test's own result.
            try { Directory.Delete(_home, true); } catch { }
        }

        static string FindRepoRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "IntelSoftwareManager.sln"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        static void Exec(SQLiteConnection con, string sql, params SQLiteParameter[] p)
        {
            using (var cmd = new SQLiteCommand(sql, con)) { cmd.Parameters.AddRange(p); cmd.ExecuteNonQuery(); }
        }

        /// <summary>
        /// Opens its own connection for each query, so it counts the rows as the agent left them;
        /// COUNT(*) comes back as a long.
        /// </summary>
        static long Scalar(string sql)
        {
            using (var con = new SQLiteConnection("Data Source=" + LocalDb.GetLocalDBLocation()))
            {
                con.Open();
                using (var cmd = new SQLiteCommand(sql, con)) return Convert.ToInt64(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Individual rows get product ids PI1..PIn and messages message+i, so AddEvents(2, 2,
        /// "msg") stores msg1 and msg2; bulk rows get PB1..PBn with count 10+i, so the second bulk
        /// event counts 12.
        /// </summary>
        void AddEvents(int individual, int bulk, string message)
        {
            using (var con = new SQLiteConnection("Data Source=" + LocalDb.GetLocalDBLocation()))
            {
                con.Open();
                for (int i = 1; i <= individual; i++)
                    Exec(con, "INSERT INTO events_i(product_id, event_id, component_id, message, timestamp) VALUES (@p, 'EV', 'CO', @m, '2026-12-01 10:00:00')",
                        new SQLiteParameter("@p", "PI" + i), new SQLiteParameter("@m", message + i));
                for (int i = 1; i <= bulk; i++)
                    Exec(con, "INSERT INTO events_b(product_id, event_id, component_id, count, timestamp) VALUES (@p, 'EV', 'CO', @c, '2026-12-01 10:00:00')",
                        new SQLiteParameter("@p", "PB" + i), new SQLiteParameter("@c", 10 + i));
            }
        }

        void StartServer(string refuse)
        {
            // The port must match the agent's server_url; --refuse passes the text whose bodies
            // the server turns away, empty when nothing is refused.
            _server = Process.Start(new ProcessStartInfo("python3",
                "\"" + Path.Combine(RepoRoot, "stubs/telemetry/telemetry_server.py") + "\" --port 8085 --dir \"" + _bodies + "\" --refuse \"" + refuse + "\"")
                { UseShellExecute = false });
            // Polls up to 100 times, 100 ms apart (about ten seconds), and returns as soon as a
            // TCP connect succeeds.
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", 8085)) return; } catch (SocketException) { Thread.Sleep(100); }
            }
            throw new Exception("telemetry stand-in did not start");
        }

        static void RunAgent()
        {
            var agent = new RMAgentManager();
            // Upload and deletion run only when loading reports data, and deletion comes after the
            // upload, which is how the tests see refused rows kept.
            if (agent.LoadDataFromDB())
            {
                agent.UploadDataToServer();
                agent.RemoveUploadedDataFromDB();
            }
        }

        string[] Bodies()
        {
            // Sorted by file name so the assertions can index the bodies: with two individual and
            // two bulk events, index 1 holds msg2 and index 3 the bulk count 12.
            return Directory.GetFiles(_bodies).OrderBy(f => f).Select(File.ReadAllText).ToArray();
        }

        [Fact]
        public void UploadsEveryEventWithNewUserIdAndDeletesTheRows()
        {
            AddEvents(2, 2, "msg");
            StartServer("");

            RunAgent();

            string[] bodies = Bodies();
            // Two individual plus two bulk events make four bodies.
            Assert.Equal(4, bodies.Length);
            string userId = new LocalDbReader().UserId();
            // The user id is a braced 36-character GUID, and each body must carry it without
            // braces as a JSON value.
            Assert.Matches("^\\{[0-9a-f-]{36}\\}$", userId);
            Assert.NotEqual("{00000000-0000-0000-0000-000000000001}", userId);
            Assert.All(bodies, b => Assert.Contains("\"value\":\"" + userId.Trim('{', '}') + "\"", b));
            Assert.Contains("\"value\":\"msg2\"", bodies[1]);
            Assert.Contains("\"key\":\"Count\",\n\"value\":\"12\"", bodies[3]);
            // The first body carries its date in the \/Date(n)\/ JSON form, with the slashes
            // escaped.
            Assert.Contains("\\/Date(1796119200000)\\/", bodies[0]);
            // Every uploaded row is deleted, so both tables end empty.
            Assert.Equal(0, Scalar("SELECT COUNT(*) FROM events_i") + Scalar("SELECT COUNT(*) FROM events_b"));
        }

        [Fact]
        public void RefusedUploadKeepsItsRow()
        {
            AddEvents(2, 1, "msg");
            StartServer("msg1");

            RunAgent();

            // Of the three events, the one with msg1 is refused, leaving two bodies.
            Assert.Equal(2, Bodies().Length);
            Assert.Equal(1, Scalar("SELECT COUNT(*) FROM events_i WHERE message = 'msg1'"));
            // Only the refused row stays: three events, two accepted, one left.
            Assert.Equal(1, Scalar("SELECT COUNT(*) FROM events_i") + Scalar("SELECT COUNT(*) FROM events_b"));
        }

        [Fact]
        public void TooManyErrorsStopTheRun()
        {
            // number_allowed_errors is 3: the fourth refusal ends the run before the bulk event
            AddEvents(4, 1, "bad");
            StartServer("bad");

            RunAgent();

            // Each of the four individual events is refused and the run stops, so no body is
            // written and every row stays: 4 individual plus 1 bulk gives 5.
            Assert.Empty(Bodies());
            Assert.Equal(5, Scalar("SELECT COUNT(*) FROM events_i") + Scalar("SELECT COUNT(*) FROM events_b"));
        }

        [Fact]
        public void JsonEscapingOfQuotesBackslashesAndControlCharacters()
        {
            Assert.Equal("a\\\"b\\\\c\\n\\t\\u0001\\u2028", JsonStringConverter.ToJsonEscapedString("a\"b\\c\n\t\u0001\u2028"));
        }

        class LocalDbReader
        {
            /// <summary>
            /// Reads the user id through LocalDb itself after the run, so the check sees what the
            /// agent saved.
            /// </summary>
            public string UserId()
            {
                var db = new LocalDb();
                db.OpenDb(true);
                db.LoadRMOptions();
                db.CloseDb();
                return db.UserID;
            }
        }
    }
}

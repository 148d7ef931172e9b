using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using JALLELIX.Common;
using JALLELIX.Common.Helpers;

namespace JALLELIX.Tests
{
    /// <summary>
    /// The SQL Server stand-in (stubs/SqlServer) for the tests that need the database: one per test
    /// process, on a free port with a fresh data folder, stopped when the process ends.
    /// </summary>
    public static class StandIn
    {
        public const string DbName = "TESTY";

        private static Process _process;
        private static int _port;

        /// <summary>
        /// Starts the stand-in on first use and points the settings and SqlHelper at it (again on
        /// every call, since a test may have loaded conf.xml); returns the connection string.
        /// </summary>
        public static string Start()
        {
            lock (typeof(StandIn))
            {
                if (_process == null || _process.HasExited)
                    Run();
            }
            JallelixConf.Configuration.ServerName = "127.0.0.1," + _port;
            JallelixConf.Configuration.DBName = DbName;
            SqlHelper.Instance.UseConnectionString(JallelixConf.Configuration.ConnectionString);
            return JallelixConf.Configuration.ConnectionString;
        }

        /// <summary>
        /// Reads rows from the stand-in's database, to see what a job wrote.
        /// </summary>
        public static System.Data.DataTable Read(string sql)
        {
            var table = new System.Data.DataTable();
            using (var adapter = new System.Data.SqlClient.SqlDataAdapter(sql, Start()))
                adapter.Fill(table);
            return table;
        }

        private static void Run()
        {
            // bin/ holds the test assembly (CodeBase: the runner may load a shadow copy); the
            // repository root is its parent.
            string root = Path.GetDirectoryName(Path.GetDirectoryName(new Uri(typeof(StandIn).Assembly.CodeBase).LocalPath));
            string dll = Path.Combine(root, "stubs", "SqlServer", "bin", "SqlServerStandIn.dll");
            string dataDir = Path.Combine(Path.GetTempPath(), "jallelix-standin-" + Guid.NewGuid().ToString("N"));

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            _port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            _process = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" " + _port + " \"" + dataDir + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            _process.OutputDataReceived += (s, e) => { };
            _process.ErrorDataReceived += (s, e) => { if (e.Data != null) Console.Error.WriteLine("stand-in: " + e.Data); };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Stop(dataDir);
            AppDomain.CurrentDomain.DomainUnload += (s, e) => Stop(dataDir);

            for (int i = 0; i < 300; i++)
            {
                if (_process.HasExited)
                    throw new InvalidOperationException("The SQL Server stand-in did not start: " + dll);
                try
                {
                    using (var client = new TcpClient())
                    {
                        client.Connect(IPAddress.Loopback, _port);
                        return;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException("The SQL Server stand-in does not answer on port " + _port);
        }

        private static void Stop(string dataDir)
        {
            try
            {
                if (_process != null && !_process.HasExited)
                {
                    _process.Kill();
                    _process.WaitForExit(5000);
                }
                if (Directory.Exists(dataDir))
                    Directory.Delete(dataDir, true);
            }
            catch (Exception)
            {
            }
        }
    }
}

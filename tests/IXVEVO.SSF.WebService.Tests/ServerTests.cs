/*
 * Integration tests that run a live SsfWebserver over HTTP and check status codes, JSON fields,
 * origin and JSONP handling, plug-in controllers and the version route. The constructor and
 * Dispose give each test a fresh server on its own port. The server's outgoing reports go through
 * WebRequest.DefaultWebProxy to a local listener, whose background thread records each request
 * line. Parallel runs are turned off because that proxy is process-wide.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Web.Script.Serialization;
using IXVEVO.SSF.Common;
using IXVEVO.SSF.WebService;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IXVEVO.SSF.WebService.Tests
{
    /// <summary>
    /// A real SsfWebserver on a free 127.0.0.1 port for each test. The default proxy is a listener
    /// of the test's own, so every invalid-caller report stays on this machine and is counted.
    /// </summary>
    public class ServerTests : IDisposable
    {
        /// <summary>
        /// Port 0 lets the OS choose a port, which is read back from LocalEndpoint after Start.
        /// </summary>
        private readonly TcpListener _reportListener = new TcpListener(IPAddress.Loopback, 0);
        private readonly List<string> _reports = new List<string>();
        /// <summary>
        /// Saved so Dispose can restore the process-wide proxy that the constructor replaces.
        /// </summary>
        private readonly IWebProxy _oldProxy = WebRequest.DefaultWebProxy;
        private readonly SsfWebserver _server;
        private readonly int _port = FreePort();

        public ServerTests()
        {
            _reportListener.Start();
            // The accept thread starts before the server can send any report. IsBackground keeps
            // it from holding the process open.
            new Thread(AnswerReports) { IsBackground = true }.Start();
            // Every WebRequest that does not set its own Proxy now reaches the report listener.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)_reportListener.LocalEndpoint).Port);
            _server = new SsfWebserver(_port);
            _server.Start();
        }

        public void Dispose()
        {
            // Stopping the listener makes AcceptTcpClient throw, which ends the AnswerReports
            // thread.
            _server.Stop();
            _reportListener.Stop();
            WebRequest.DefaultWebProxy = _oldProxy;
        }

        [Fact]
        public void MissingOriginIsRefusedAsMalformed()
        {
            var reply = Get("/version");
            AssertReply(reply, 403, "MalformedOrigin");
            Assert.Equal(403, reply.Json["code"]);
            Assert.Equal("error", reply.Json["status"]);
        }

        [Fact]
        public void UnapprovedHostIsRefusedAndReportedOncePerDay()
        {
            // Two refused requests from the same host must produce exactly one report.
            for (int i = 0; i < 2; i++)
            {
                var reply = Get("/version", origin: "http://not-approved.test");
                AssertReply(reply, 403, "OriginNotHp");
            }
            // The report must end with the config assembly's file version just before the end
            // marker.
            string configVersion = FileVersionInfo.GetVersionInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HPSSF_Config.dll")).FileVersion;
            lock (_reports)
            {
                string report = Assert.Single(_reports);
                Assert.Contains("url=not-approved.test", report);
                Assert.Contains("ssfversion=" + VersionChecker.GetInstallerVersion(), report);
                Assert.Contains("dllversion=" + configVersion + "&end", report);
            }
        }

        [Fact]
        public void ConfigDomainsAreApprovedWithWildcardInAnyCase()
        {
            // App.Example.com must match a wildcard entry in any case. Both origins pass the
            // check, reach routing and get a 404 that echoes the origin in
            // Access-Control-Allow-Origin.
            foreach (string origin in new[] { "http://localhost", "http://App.Example.com" })
            {
                var reply = Get("/nosuch", origin: origin);
                AssertReply(reply, 404, "ControllerNotFound");
                Assert.Equal(origin, reply.Headers["Access-Control-Allow-Origin"]);
            }
            // An approved domain followed by further labels must not match.
            var refused = Get("/nosuch", origin: "http://example.com.evil.test");
            AssertReply(refused, 403, "OriginNotHp");
        }

        [Fact]
        public void MissingAndIgnoredControllersAreNotFound()
        {
            var reply = Get("/", origin: "http://localhost");
            AssertReply(reply, 404, "ControllerNotProvided");
            reply = Get("/favicon.ico", origin: "http://localhost");
            AssertReply(reply, 404, "ControllerNotFound");
        }

        [Fact]
        public void PluginControllerRunsActionsAndSharesTheCache()
        {
            // An empty action runs DefaultAction, which caches the query string. The reply is that
            // cached ScanResult.
            var reply = Get("/echo?a=1", origin: "http://localhost");
            Assert.Equal(200, reply.Status);
            Assert.Equal(100, reply.Json["Progress"]);
            Assert.Equal("?a=1", reply.Json["Result"]);
            // ResultDate must be an ISO 8601 string, not a Date(...) form.
            Assert.Matches(@"""ResultDate"":""\d{4}-\d\d-\d\dT", reply.Body);
            Assert.DoesNotContain("Date(", reply.Body);

            // A new controller instance still sees the cached result, and names match in any case.
            reply = Get("/Echo/Results", origin: "http://localhost");
            Assert.Equal(200, reply.Status);
            Assert.Equal("?a=1", reply.Json["Result"]);

            reply = Get("/echo/nosuch", origin: "http://localhost");
            AssertReply(reply, 404, "ActionNotFound");

            // An ordinary exception maps to 400 ActionFailed, while an HttpException keeps its own
            // status and message.
            reply = Get("/echo?fail=1", origin: "http://localhost");
            AssertReply(reply, 400, "ActionFailed");

            reply = Get("/echo?fail=conflict", origin: "http://localhost");
            AssertReply(reply, 409, "Conflict");

            // An anonymous result is wrapped, so the reply gains code and status with the object
            // under Result.
            reply = Get("/echo/results?anonymous", origin: "http://localhost");
            Assert.Equal(200, reply.Json["code"]);
            Assert.Equal("success", reply.Json["status"]);
            Assert.Equal("?anonymous", ((Dictionary<string, object>)reply.Json["Result"])["Echo"]);
        }

        [Fact]
        public void JsonpWrapsTheReplyAndRefusesAnInvalidCallback()
        {
            // A callback turns the reply into JSONP with HTTP 200, and the Referer stands in for
            // the missing Origin.
            var reply = Get("/nosuch?callback=cb", referer: "http://localhost/page");
            Assert.Equal(200, reply.Status);
            Assert.Equal("application/javascript", reply.Headers["Content-Type"]);
            Assert.StartsWith("cb({", reply.Body);
            Assert.EndsWith("});", reply.Body);
            // For a body "cb({...});", Substring(3, Length - 5) removes "cb(" (3 characters) and
            // ");" (2 characters), which leaves the JSON.
            Assert.Equal(404, Parse(reply.Body.Substring(3, reply.Body.Length - 5))["code"]);

            reply = Get("/nosuch?callback=a.b", referer: "http://localhost/page");
            AssertReply(reply, 400, "InvalidJsonpCallback");
        }

        [Fact]
        public void VersionAnswersTheInstalledVersion()
        {
            string libraryVersion = FileVersionInfo.GetVersionInfo(typeof(IController).Assembly.Location).FileVersion;
            foreach (string path in new[] { "/version", "/version/results" })
            {
                var reply = Get(path, origin: "http://localhost");
                Assert.Equal(200, reply.Status);
                Assert.Equal(200, reply.Json["code"]);
                Assert.Equal("success", reply.Json["status"]);
                // Success carries an empty message and a top-level version alongside the
                // VersionResult.
                Assert.Equal("", reply.Json["message"]);
                Assert.Equal(libraryVersion, reply.Json["version"]);
                Assert.Equal(libraryVersion, ((Dictionary<string, object>)reply.Json["Result"])["Version"]);
            }
        }

        [Fact]
        public void ExecutableServesFromItsFolderAndStopsAtEndOfInput()
        {
            int port = FreePort();
            // Runs the built executable with the port as its argument. Stdin is redirected so the
            // test can end it, and stdout shows when it is listening.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SolutionsFrameworkService.exe") + "\" " + port)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            using (var process = Process.Start(start))
            {
                Assert.StartsWith("Listening", process.StandardOutput.ReadLine());
                var reply = Get("/nosuch", origin: "http://localhost", port: port);
                AssertReply(reply, 404, "ControllerNotFound");
                // Closing stdin makes Console.ReadLine return, so Main stops the server and exits
                // with 0.
                process.StandardInput.Close();
                Assert.True(process.WaitForExit(30000));
                Assert.Equal(0, process.ExitCode);
            }
        }

        private static void AssertReply(Reply reply, int status, string message)
        {
            Assert.Equal(status, reply.Status);
            Assert.Equal(message, reply.Json["message"]);
        }

        private class Reply
        {
            public int Status;
            public string Body;
            public WebHeaderCollection Headers;
            public Dictionary<string, object> Json;
        }

        /// <summary>
        /// Sends a GET to the test server, or to the given port. A null origin or referer leaves
        /// that header out.
        /// </summary>
        private Reply Get(string path, string origin = null, string referer = null, int port = 0)
        {
            var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + (port == 0 ? _port : port) + path);
            // A direct connection, so only the server's own requests reach the report proxy.
            request.Proxy = null;
            if (origin != null) request.Headers["Origin"] = origin;
            if (referer != null) request.Referer = referer;
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                // Error statuses arrive as a WebException whose Response still holds the reply, so
                // 4xx answers are read like successes.
                response = (HttpWebResponse)ex.Response;
            }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                var reply = new Reply { Status = (int)response.StatusCode, Body = reader.ReadToEnd(), Headers = response.Headers };
                // Only bodies that start with a JSON object are parsed, so a JSONP body leaves
                // Json null.
                if (reply.Body.StartsWith("{")) reply.Json = Parse(reply.Body);
                return reply;
            }
        }

        private static Dictionary<string, object> Parse(string json)
        {
            return new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(json);
        }

        /// <summary>
        /// Asks the OS for a free loopback port, then releases it so a server can bind it.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Records the request line of each report that reaches the proxy and answers 200.
        /// </summary>
        private void AnswerReports()
        {
            try
            {
                while (true)
                {
                    // Handles one connection at a time. It reads the request line, skips the
                    // headers up to the blank line, records the line under the lock the test also
                    // takes, then answers 200 with Connection: close.
                    using (var client = _reportListener.AcceptTcpClient())
                    using (var stream = client.GetStream())
                    {
                        var reader = new StreamReader(stream);
                        string requestLine = reader.ReadLine();
                        // ReadLine returns null at end of stream, so a client that closes early
                        // also ends this loop.
                        while (!string.IsNullOrEmpty(reader.ReadLine()))
                        {
                        }
                        lock (_reports)
                        {
                            _reports.Add(requestLine);
                        }
                        var answer = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        stream.Write(answer, 0, answer.Length);
                    }
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }
    }
}

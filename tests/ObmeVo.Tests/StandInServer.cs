using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ObmeVo.Tests
{
    /// <summary>
    /// Runs the measurement application stand-in on a free loopback port with the shipped data file
    /// and points INSPECTOR_STANDIN_URL at it. Tests using it belong to <see cref="Collection"/>,
    /// which runs alone, one test at a time (the variable is process-wide).
    /// </summary>
    public sealed class StandInServer : IDisposable
    {
        public const string Collection = "stand-in server";
        private readonly Process process;

        public int Port { get; }
        public string Url => "http://127.0.0.1:" + Port + "/";

        /// <param name="options">More options for the server, e.g. "--versions 1.0,1.1".</param>
        public StandInServer(string options = "")
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "ObmeVo.sln")))
            {
                root = Path.GetDirectoryName(root);
            }
            string server = Path.Combine(root, "stubs", "Inspector", "Server");
            process = Process.Start(new ProcessStartInfo("dotnet",
                $"\"{server}/bin/Debug/net10.0/InspectorStandIn.dll\" --port {Port} --data \"{server}/data/inspector-data.json\" {options}")
            { UseShellExecute = false, RedirectStandardOutput = true });
            process.StandardOutput.ReadLine(); // "Listening on …" once it serves
            Environment.SetEnvironmentVariable("INSPECTOR_STANDIN_URL", Url);
        }

        /// <summary>The server's running modules: id, type, workspace, project, piece, saved, restPort.</summary>
        public JArray Modules()
        {
            using (var client = new WebClient())
            {
                return JArray.Parse(client.DownloadString(Url + "modules"));
            }
        }

        /// <summary>Puts the application into an edit mode or out of it.</summary>
        public void EditMode(bool on)
        {
            using (var client = new WebClient())
            {
                client.UploadString(Url + "edit-mode", "{\"on\": " + (on ? "true" : "false") + "}");
            }
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("INSPECTOR_STANDIN_URL", null);
            process.Kill();
            process.Dispose();
        }
    }

    [CollectionDefinition(StandInServer.Collection, DisableParallelization = true)]
    public class StandInServerCollection
    {
    }
}

using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace PelreLin.FenlaRex.ScriptEngineStub.Tests
{
    public class XmlRpcTests
    {
        static readonly string s_folder = Path.GetDirectoryName(new Uri(typeof(XmlRpcTests).Assembly.CodeBase).LocalPath);

        static int FreeLoopbackPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Posts the XML-RPC request, waiting up to a minute for the program to listen.</summary>
        static string Post(int port, string body)
        {
            for (int nTry = 0; ; nTry++)
            {
                try
                {
                    using (var client = new WebClient())
                    {
                        client.Headers[HttpRequestHeader.ContentType] = "text/xml";
                        return Encoding.UTF8.GetString(client.UploadData("http://localhost:" + port + "/DiaScriptEngine", Encoding.UTF8.GetBytes(body)));
                    }
                }
                catch (WebException) when (nTry < 120)
                {
                    Thread.Sleep(500);
                }
            }
        }

        [Fact]
        public void ScriptJobOverXmlRpc_RunsTheScriptCommand_AndReturnsItsResult()
        {
            int port = FreeLoopbackPort();
            string script = Path.GetTempFileName();
            string cmdId = Guid.NewGuid().ToString();
            File.WriteAllText(script, cmdId + " 42");
            var psi = new ProcessStartInfo("mono", string.Format("\"{0}\" \"--profile={1}\" --enableScriptEngineRpc={2}",
                Path.Combine(s_folder, "031_PelreLinFenlaRex.exe"), ProfileList.DefaultProfileName, port))
            {
                UseShellExecute = false,
                WorkingDirectory = s_folder
            };
            using (Process program = Process.Start(psi))
            {
                try
                {
                    string response = Post(port, "<?xml version=\"1.0\"?><methodCall><methodName>execute_script</methodName><params>"
                        + "<param><value><string>" + cmdId + "</string></value></param>"
                        + "<param><value><string>" + script + "</string></value></param></params></methodCall>");

                    Assert.Contains("<params><param><value><string>42</string></value></param></params>", response);
                }
                finally
                {
                    program.Kill();
                    File.Delete(script);
                }
            }
        }
    }
}

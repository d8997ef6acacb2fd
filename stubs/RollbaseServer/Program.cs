// SOAP server stand-in for the applications platform that the RBAC connector (040) calls: a WCF
// (BasicHttpBinding, SOAP 1.1) service on 127.0.0.1 serving the operations the connector's jobs
// use (login with expiring sessions, object definitions, records kept in memory: create, read,
// select query, update, delete, binary data, id by code), plus the list of servers the connection
// editor downloads. The platform's data (users, object definitions, initial records) comes from a
// definition file. Nothing is reachable from outside this machine.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Xml;

namespace RollbaseServer
{
    /// <summary>A running server: the SOAP endpoint and the server list endpoint.</summary>
    public class PlatformServer : IDisposable
    {
        private readonly ServiceHost _host;
        private readonly HttpListener _serverList;
        private readonly Thread _serverListThread;

        public Platform Platform { get; private set; }
        /// <summary>The SOAP endpoint, for the connection's ServerAddress.</summary>
        public string ServiceUrl { get; private set; }
        /// <summary>Where the connection editor's server list (ConDefs) is served.</summary>
        public string ServerListUrl { get; private set; }

        public PlatformServer(XmlDocument definition, int port = 0)
        {
            Platform = new Platform(definition);
            if (port == 0)
                port = FreePort();
            ServiceUrl = "http://127.0.0.1:" + port + "/rpcrouter";
            _host = new ServiceHost(new PlatformService(Platform), new Uri(ServiceUrl));
            // SOAP 1.1 over HTTP like the connector's BasicHttpBinding; each response closes its
            // connection, so no client waits on a kept-alive connection the listener dropped.
            System.ServiceModel.Channels.CustomBinding binding = new System.ServiceModel.Channels.CustomBinding(
                new System.ServiceModel.Channels.TextMessageEncodingBindingElement(System.ServiceModel.Channels.MessageVersion.Soap11, Encoding.UTF8),
                new System.ServiceModel.Channels.HttpTransportBindingElement { KeepAliveEnabled = false, MaxReceivedMessageSize = 6553600 });
            _host.AddServiceEndpoint(typeof(IPlatformService), binding, "");
            _host.Open();

            int listPort = FreePort();
            ServerListUrl = "http://127.0.0.1:" + listPort + "/apendpoints/";
            _serverList = new HttpListener();
            _serverList.Prefixes.Add(ServerListUrl);
            _serverList.Start();
            string list = "<?xml version=\"1.0\" encoding=\"utf-8\"?><ArrayOfConnectionDefinition xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">" +
                "<ConnectionDefinition><ConnectionName>Local platform</ConnectionName><ServerAddress>" + ServiceUrl + "</ServerAddress><PortNumber>" + port + "</PortNumber><UseHttps>false</UseHttps></ConnectionDefinition>" +
                "</ArrayOfConnectionDefinition>";
            _serverListThread = new Thread(() =>
            {
                while (_serverList.IsListening)
                {
                    try
                    {
                        HttpListenerContext context = _serverList.GetContext();
                        byte[] body = Encoding.UTF8.GetBytes(list);
                        context.Response.ContentType = "text/xml";
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                    catch (Exception)
                    {
                        // the listener was stopped
                    }
                }
            }) { IsBackground = true };
            _serverListThread.Start();
        }

        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            _serverList.Stop();
            _serverList.Close();
            _host.Close();
        }
    }

    public static class Program
    {
        /// <summary>
        /// RollbaseServer.exe &lt;definition.xml&gt; [port] [--register] — runs until Enter is pressed
        /// (or, with no console input, until it is ended). --register points the connection editor's server list setting
        /// (HKLM\SOFTWARE\Misaza Platforms\AppPlatformIntegration, ConDefs) at this server.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("RollbaseServer <definition.xml> [port] [--register]");
                return 2;
            }
            XmlDocument definition = new XmlDocument();
            definition.Load(args[0]);
            int port = args.Length > 1 && args[1] != "--register" ? int.Parse(args[1]) : 0;
            using (PlatformServer server = new PlatformServer(definition, port))
            {
                if (Array.IndexOf(args, "--register") >= 0)
                {
                    using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Misaza Platforms\AppPlatformIntegration"))
                        key.SetValue("ConDefs", server.ServerListUrl);
                }
                Console.WriteLine("service: " + server.ServiceUrl);
                Console.WriteLine("server list: " + server.ServerListUrl);
                // Enter stops the server; without a console input (started in the background) it
                // runs until it is ended.
                if (Console.ReadLine() == null)
                    Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}

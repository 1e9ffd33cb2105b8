using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Xml.Linq;
using ApiServer;
using taltanor.Security;
using Xunit;

namespace taltanor.Tests
{
    /// <summary>
    /// The program's requests, built by its own code, against the stand-in server on a free loopback port.
    /// </summary>
    public class ServerRequestTests : IDisposable
    {
        private readonly StandInServer _server;

        public ServerRequestTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _server = new StandInServer(Path.Combine(AppContext.BaseDirectory, "ApiData.json"), port);
            _server.Start();
        }

        public void Dispose()
        {
            _server.Stop();
        }

        private static XElement Get(string url)
        {
            using (var client = new HttpClient()) return XElement.Parse(client.GetStringAsync(url).Result);
        }

        /// <summary>LoginWindow.StartLogin → PreLogin → Login, with the program's hash recipes (Security.Cryptography).</summary>
        [Fact]
        public void SignInRefusesWrongPasswordAndAnswersRightOneUnpaid()
        {
            string service = "TALTANOR";
            string actualServiceUrl = Get(_server.BaseUrl + "/index?Action=Index" + "&Service=" + service + "&Type=xml").Element("IP").Value;
            Func<string, XElement> preLogin = password => Get(actualServiceUrl + "?Action=PreLogin6" + "&Service=" + service + "&UserName=" + "demo" + "&Ver=" + "1.0.0.0"
                + "&SafeSign=" + Cryptography.EncryptSHA256(service + "demo" + Cryptography.EncryptSHA256(password)));

            XElement refused = preLogin("wrong");
            Assert.Equal("-2", refused.Attribute("Result").Value);
            Assert.False(string.IsNullOrEmpty(refused.Attribute("Remark").Value));

            XElement root = preLogin("demo123");
            Assert.Equal("1", root.Attribute("Result").Value);
            Assert.True(Convert.ToInt32(root.Attribute("ServiceState").Value) < 0);

            string sessionId = root.Element("Data").Attribute("SessionID").Value;
            string sessionCode = Cryptography.EncryptSHA256(root.Element("Data").Attribute("SessionCode").Value + Cryptography.EncryptSHA256("demo123"));
            XElement login = Get(actualServiceUrl + "?Action=Login" + "&Service=" + service + "&SessionID=" + sessionId + "&SafeSign=" + Cryptography.EncryptSHA256(service + sessionId + sessionCode));
            Assert.Equal("1", login.Attribute("Result").Value);
            Assert.Equal("demo", login.Element("Data").Element("UserInfo").Attribute("UserName").Value);
        }
    }
}

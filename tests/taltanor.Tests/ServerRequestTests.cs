using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Resources;
using System.Xml.Linq;
using ApiServer;
using Newtonsoft.Json.Linq;
using taltanor.lottery;
using taltanor.Models;
using taltanor.Security;
using taltanor.Util;
using Xunit;

namespace taltanor.Tests
{
    /// <summary>
    /// The program's requests, built by its own code, against the stand-in server on a free loopback port.
    /// </summary>
    public class ServerRequestTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own server and port.
        /// </summary>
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
            // Blocks for the response and parses the body as XML; a reply that is not XML throws
            // and fails the test.
            using (var client = new HttpClient()) return XElement.Parse(client.GetStringAsync(url).Result);
        }

        /// <summary>SelectMainVModel.LoadData: the lottery list, one lottery of each AppConfig type, each code equal to its name.</summary>
        [Fact]
        public void LotteryListComesBackAsTheChooserReadsIt()
        {
            RequestModel param = RequestModel.GenerateRequest("");
            // The query string from GenerateRequest goes on the URL, while its data is sent as the
            // POST body.
            var url = string.Format("{0}/{1}", _server.BaseUrl, "/app/index/pcLotsList" + param.parames);
            TyResultModel info = HttpResponse.DecodeResult(HttpResponse.JsonPostRequest(param.data, url));
            // A code of "1" is required before the data is read.
            Assert.Equal("1", info.code);
            var obj = JObject.Parse(info.data.ToString());
            var lots = JsonHelper.JsonDe<List<VarietyModel>>(obj["lots"].ToString());
            var types = JsonHelper.JsonDe<Dictionary<string, string>>(obj["fenlei"].ToString());

            Assert.All(lots, lot => Assert.Equal(lot.Code, lot.Name));
            Assert.All(lots, lot => Assert.True(types.ContainsKey(lot.Fenlei)));
            Assert.All(lots, lot => Assert.True(lot.TermClycle > 0 && !string.IsNullOrEmpty(lot.Cid)));
            // Sorting by type makes the check independent of the order the server lists lotteries
            // in, and it requires exactly one lottery of each of the four types.
            Assert.Equal(new[] { LotteryType.TALTANOR, LotteryType.PK10, LotteryType.P11X5, LotteryType.K3 },
                lots.Select(lot => Utils.GetLotteryType(lot.Code)).OrderBy(t => t));
        }

        /// <summary>CoreApp.LoadData reads AppConfig_{type}.xml by pack URI (/taltanor;Component/CP/app/Configs/...); LoginWindow.StartLogin asks its IndexServiceUrl for the sign-in server.</summary>
        [Fact]
        public void ShippedAppConfigsLeadToTheSignInServer()
        {
            // WPF build resources live in taltanor.g.resources under lower-cased keys, which is
            // why the path below is lower-cased.
            var resources = new ResourceSet(Assembly.Load("taltanor").GetManifestResourceStream("taltanor.g.resources"));
            foreach (LotteryType type in new[] { LotteryType.TALTANOR, LotteryType.PK10, LotteryType.P11X5, LotteryType.K3 })
            {
                var config = XElement.Load((Stream)resources.GetObject(("CP/app/Configs/AppConfig_" + type + ".xml").ToLowerInvariant()));
                string url = config.Element("IndexServiceUrl").Value.Replace("http://127.0.0.1:5080", _server.BaseUrl);
                XElement index = Get(url + "&Service=" + config.Element("ServiceID").Value + "&Type=xml");
                Assert.Equal(_server.BaseUrl + "/vip", index.Element("IP").Value);
            }
        }

        /// <summary>LoginWindow.StartLogin → PreLogin → Login, with the program's hash recipes (Security.Cryptography).</summary>
        [Fact]
        public void SignInRefusesWrongPasswordAndAnswersRightOneUnpaid()
        {
            string service = "TALTANOR";
            string actualServiceUrl = Get(_server.BaseUrl + "/index?Action=Index" + "&Service=" + service + "&Type=xml").Element("IP").Value;
            // SafeSign is SHA256(service + user name + SHA256(password)), so a wrong password
            // gives a different sign.
            Func<string, XElement> preLogin = password => Get(actualServiceUrl + "?Action=PreLogin6" + "&Service=" + service + "&UserName=" + "demo" + "&Ver=" + "1.0.0.0"
                + "&SafeSign=" + Cryptography.EncryptSHA256(service + "demo" + Cryptography.EncryptSHA256(password)));

            XElement refused = preLogin("wrong");
            // A wrong password yields Result -2 with a non-empty Remark.
            Assert.Equal("-2", refused.Attribute("Result").Value);
            Assert.False(string.IsNullOrEmpty(refused.Attribute("Remark").Value));

            XElement root = preLogin("demo123");
            Assert.Equal("1", root.Attribute("Result").Value);
            // Result 1 with a negative ServiceState: the demo account signs in but, by the test's
            // name, is unpaid.
            Assert.True(Convert.ToInt32(root.Attribute("ServiceState").Value) < 0);

            string sessionId = root.Element("Data").Attribute("SessionID").Value;
            // Login signs with SHA256(service + session id + SHA256(session code +
            // SHA256(password))), which ties the second step to the session from the first.
            string sessionCode = Cryptography.EncryptSHA256(root.Element("Data").Attribute("SessionCode").Value + Cryptography.EncryptSHA256("demo123"));
            XElement login = Get(actualServiceUrl + "?Action=Login" + "&Service=" + service + "&SessionID=" + sessionId + "&SafeSign=" + Cryptography.EncryptSHA256(service + sessionId + sessionCode));
            Assert.Equal("1", login.Attribute("Result").Value);
            Assert.Equal("demo", login.Element("Data").Element("UserInfo").Attribute("UserName").Value);
        }
    }
}

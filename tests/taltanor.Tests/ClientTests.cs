using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using ApiServer;
using taltanor.CP.app;
using taltanor.CP.core;
using taltanor.Util;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace taltanor.Tests
{
    /// <summary>
    /// The client's settings, draw file and draw fetch, on the app that EngineTests starts.
    /// </summary>
    public class ClientTests
    {
        /// <summary>WinForms' start-up folder comes from the test helper in standin/.</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void LoadWinFormsStandIn()
        {
            // Any request for System.Windows.Forms loads the test helper assembly from the standin
            // folder; for other names the handler returns null and resolution goes on as usual.
            System.Runtime.Loader.AssemblyLoadContext.Default.Resolving += (context, name) =>
                name.Name == "System.Windows.Forms" ? context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "standin", "System.Windows.Forms.dll")) : null;
        }

        static ClientTests()
        {
            // Forces EngineTests' static constructor to run first, so CoreApp.Current exists
            // before Client is read.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(EngineTests).TypeHandle);
        }

        static CoreClient Client { get { return CoreApp.Current.CurrentClient; } }

        [Fact]
        public void ClientSettingsAreReadBackAfterRestart()
        {
            string path = Path.GetTempFileName();
            // The temp file is deleted so that SettingManager starts from a missing file.
            File.Delete(path);
            var client = new LotteryClient(5);
            // The settings property is set through reflection, so the client's setters below write
            // to the temp file.
            typeof(CoreClient).GetProperty("UserLotterySettings").SetValue(client, new SettingManager(path, true));
            client.IsAlarmMonitored = false;
            client.ZHSplit = "|";

            var restarted = new SettingManager(path, true);
            Assert.False(restarted.GetAttributeValue("IsAlarmMonitored", true));
            Assert.Equal("|", restarted.GetAttributeValue<string>("ZHSplit", ","));
            // A missing attribute returns the supplied default, 7.
            Assert.Equal(7, restarted.GetAttributeValue("Missing", 7, "Node"));
        }

        [Fact]
        public void YiLouPageReadsItsNodeWithTwoArguments()
        {
            var settings = new SettingManager(Path.GetTempFileName(), true);
            // With two arguments the second names the node, and an unset attribute reads as null.
            Assert.Null(settings.GetAttributeValue("Theme", "DataNormYiLouPage"));
            settings.SetAttributeValue("Theme", "2", "DataNormYiLouPage");
            Assert.Equal(2, Convert.ToInt32(settings.GetAttributeValue("Theme", "DataNormYiLouPage")));
        }

        [Fact]
        public void PlanNamesThatAreNotXmlNamesKeepTheirSettings()
        {
            string path = Path.GetTempFileName();
            // The attribute name contains characters that XML names do not allow, yet its value
            // survives a reopen.
            new SettingManager(path, true).SetAttributeValue("01号名次定码 (1).QunFa", "False", "DataPlanSubPage");
            Assert.False(new SettingManager(path, true).GetAttributeValue<bool>("01号名次定码 (1).QunFa", true, "DataPlanSubPage"));
        }

        [Fact]
        public void DecodeResultReadsGoodReplyAndRefusesBrokenOne()
        {
            var good = HttpResponse.DecodeResult("{\"code\":\"0\",\"data\":[1,2]}");
            Assert.Equal("0", good.code);
            Assert.Equal("[1,2]", good.data.ToString().Replace("\r", "").Replace("\n", "").Replace(" ", ""));
            Assert.Null(HttpResponse.DecodeResult("<html>502</html>"));
            Assert.Null(HttpResponse.DecodeResult(null));
        }

        [Fact]
        public void DrawFetchFillsDataSourceNewestLast()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new StandInServer(Path.Combine(AppContext.BaseDirectory, "ApiData.json"), port);
            server.Start();
            try
            {
                Public.apiUrl = server.BaseUrl;
                Public.cid = "2";
                Assert.True(Client.RefushData());
                var source = Client.DataManager.DataSource;
                Assert.Equal(100, source.Count);
                // Pairs each draw with the next and requires strictly rising terms, so the newest
                // draw is last.
                Assert.True(source.Zip(source.Skip(1), (a, b) => a.Term < b.Term).All(x => x));
                // Each draw must hold ten distinct values.
                Assert.All(source, d => Assert.Equal(10, d.Data.Select(x => x.Value).Distinct().Count()));
            }
            finally
            {
                server.Stop();
            }
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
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
            System.Runtime.Loader.AssemblyLoadContext.Default.Resolving += (context, name) =>
                name.Name == "System.Windows.Forms" ? context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "standin", "System.Windows.Forms.dll")) : null;
        }

        static ClientTests()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(EngineTests).TypeHandle);
        }

        static CoreClient Client { get { return CoreApp.Current.CurrentClient; } }

        /// <summary>Runs a data change whose last step, LotteryApp.Invoke, needs WPF's dispatcher, absent on Linux.</summary>
        static void WithoutDispatcher(Action change)
        {
            try { change(); }
            catch (Exception ex) when ((ex.InnerException ?? ex) is FileNotFoundException f && f.FileName.StartsWith("PresentationFramework")) { }
        }

        [Fact]
        public void ClientSettingsAreReadBackAfterRestart()
        {
            string path = Path.GetTempFileName();
            File.Delete(path);
            var client = new LotteryClient(5);
            typeof(CoreClient).GetProperty("UserLotterySettings").SetValue(client, new SettingManager(path, true));
            client.IsAlarmMonitored = false;
            client.ZHSplit = "|";

            var restarted = new SettingManager(path, true);
            Assert.False(restarted.GetAttributeValue("IsAlarmMonitored", true));
            Assert.Equal("|", restarted.GetAttributeValue("ZHSplit", ","));
            Assert.Equal(7, restarted.GetAttributeValue("Missing", 7, "Node"));
        }

        [Fact]
        public void SavedDrawsComeBackAtNextStart()
        {
            var manager = new LotteryDataSourceManager();
            WithoutDispatcher(() => manager.ImportData("261214001\t01,02,03,04,05,06,07,08,09,10\t2026-12-14 09:00:00\r\n261214002\t10,09,08,07,06,05,04,03,02,01\t2026-12-14 09:20:00", new[] { "\t" }, new[] { "," }, true));
            manager.SaveData();

            var restarted = new LotteryDataSourceManager();
            WithoutDispatcher(() => typeof(LotteryDataSourceManager).GetMethod("LoadData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(restarted, null));
            Assert.Equal(new[] { 261214001, 261214002 }, restarted.DataSource.Select(d => d.Term));
            Assert.Equal(10f, restarted.DataSource[1].Data[0].Value);
            Assert.Equal(new DateTime(2026, 12, 14, 9, 20, 0), restarted.DataSource[1].TermDate);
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
                Assert.True(source.Zip(source.Skip(1), (a, b) => a.Term < b.Term).All(x => x));
                Assert.All(source, d => Assert.Equal(10, d.Data.Select(x => x.Value).Distinct().Count()));
            }
            finally
            {
                server.Stop();
            }
        }
    }
}

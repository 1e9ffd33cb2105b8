using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using myDataTypeDefi;
using taltanor.CP;
using taltanor.CP.app;
using taltanor.CP.core;
using taltanor.DataEngine;
using taltanor.Models;
using Xunit;

namespace taltanor.Tests
{
    public class EngineTests
    {
        /// <summary>
        /// Must stay above App: static initializers run in textual order, and StartApp calls
        /// NewManager, which reads ConfigDir through Load.
        /// </summary>
        static readonly string ConfigDir = FindConfigDir();
        static readonly LotteryApp App = StartApp();

        /// <summary>
        /// Walks up from the test output folder to the first ancestor holding a "taltanor" folder;
        /// at the drive root Parent is null and the loop throws.
        /// </summary>
        static string FindConfigDir()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "taltanor"))) dir = dir.Parent;
            return Path.Combine(dir.FullName, "taltanor", "src", "CP", "app", "Configs");
        }

        /// <summary>
        /// Reads &lt;name&gt;.xml from ConfigDir, e.g. "NormConfig_PK10" opens NormConfig_PK10.xml.
        /// </summary>
        static XElement Load(string name) { return XElement.Load(Path.Combine(ConfigDir, name + ".xml")); }

        /// <summary>Stands in for the WPF resource loader: reads the shipped configs from disk.</summary>
        class DiskLinker : AppLinker
        {
            public override XElement GetAppConfig()
            {
                // Merges two files under one "Config" root: the elements of the AppConfig file
                // chosen by the current Public.cName first, then those of BrandConfig.
                var result = new XElement("Config", Load("AppConfig_" + lottery.Utils.GetLotteryType(Public.cName)).Elements());
                result.Add(Load("BrandConfig").Elements());
                return result;
            }
            /// <summary>
            /// serviceState is ignored; the norm config is picked only from Public.cName.
            /// </summary>
            public override XElement GetNormConfig(int serviceState) { return Load("NormConfig_" + lottery.Utils.GetLotteryType(Public.cName)); }
        }

        /// <summary>Runs what the app posts to the WPF dispatcher at once, and plays no sound.</summary>
        class SyncApp : LotteryApp
        {
            /// <summary>
            /// Runs the delegate on the calling thread before returning, so callbacks have finished
            /// by the time a test asserts.
            /// </summary>
            public override void Invoke(Delegate action) { action.DynamicInvoke(); }
            public override void PlayNewNumbersSound() { }
            public override void PlayDingdongSound() { }
        }

        /// <summary>
        /// Order matters: cName is set before anything reads configs, and CoreApp.Current is set
        /// before InitLotteryInfos runs on the app.
        /// </summary>
        static LotteryApp StartApp()
        {
            Public.cName = "bjpk10";
            AppLinker.Current = new DiskLinker();
            CoreApp.VarietyModels = new List<VarietyModel> { new VarietyModel { Code = "bjpk10", Name = "bjpk10", TermClycle = 179, Type = "pk10" } };
            var app = new SyncApp();
            CoreApp.Current = app;
            // LoadData and Login need the desktop runtime (ConfigurationManager, WinForms); the
            // lottery infos and the client are joined to the app as they do.
            var bf = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            // Calls the non-public InitLotteryInfos and stores what it returns in AllLotteryInfos.
            typeof(CoreApp).GetProperty("AllLotteryInfos").SetValue(app, typeof(CoreApp).GetMethod("InitLotteryInfos", bf).Invoke(app, null));
            var client = new LotteryClient(5);
            typeof(CoreApp).GetProperty("CurrentClient").SetValue(app, client);
            // User settings go to a fresh temp file so runs do not share saved settings.
            typeof(CoreClient).GetProperty("UserLotterySettings").SetValue(client, new SettingManager(Path.GetTempFileName(), true));
            typeof(CoreClient).GetProperty("NormManager").SetValue(client, NewManager("PK10"));
            typeof(CoreClient).GetProperty("DataManager").SetValue(client, new LotteryDataSourceManager());
            typeof(CoreClient).GetProperty("CloudPlanManager").SetValue(client, new LotteryCloudPlanManager());
            return app;
        }

        /// <summary>
        /// Without extendPath each manager gets its own new temp file; tests pass one path to
        /// several managers to check what an earlier one saved.
        /// </summary>
        internal static LotteryNormManager NewManager(string type, string extendPath = null)
        {
            return new LotteryNormManager(Load("NormConfig_" + type).ToString(), extendPath ?? Path.GetTempFileName() + ".xml");
        }

        /// <summary>
        /// Builds a draw with one slot per number, chained to prev; e.g. Draw(1, null, 1, 9, 3, 0,
        /// 5) is term 1 with five values.
        /// </summary>
        internal static LotteryData Draw(int term, LotteryData prev, params int[] numbers)
        {
            var d = new LotteryData(numbers.Length, prev) { Term = term };
            for (int i = 0; i < numbers.Length; i++) d.Data[i].Value = numbers[i];
            return d;
        }

        /// <summary>
        /// Each case binds the basic variables to a draw's positions; for TALTANOR 1,9,3,0,5 the
        /// norms give 和值 18, 跨度 9, 前二和值 10 and 奇数个数 4.
        /// </summary>
        [Theory]
        [InlineData("TALTANOR", new[] { 1, 9, 3, 0, 5 })]
        [InlineData("PK10", new[] { 3, 1, 10, 2, 4, 5, 6, 7, 8, 9 })]
        [InlineData("P11X5", new[] { 11, 2, 5, 7, 1 })]
        [InlineData("K3", new[] { 1, 6, 6 })]
        public void NormConfigLoadsAndNormsCompute(string type, int[] numbers)
        {
            var nm = NewManager(type);
            var vars = nm.NewBasicNormVariables();
            var draw = Draw(1, null, numbers);
            for (int i = 0; i < vars.Length; i++) vars[i].Data = draw.Data[i];
            // Compiles the named norm's actual expression over the bound variables and returns its
            // float value.
            Func<string, float> value = name => NumberFunction.CreateFunction(nm.GetActualExpression(nm.GetNorm(name)), vars, null).GetData();
            Assert.Equal(numbers.Sum(), value("和值"));
            Assert.Equal(numbers.Max() - numbers.Min(), value("跨度"));
            Assert.Equal(numbers[0] + numbers[1], value("前二和值"));
            Assert.Equal(numbers.Count(x => x % 2 == 1), value("奇数个数"));
        }

        [Fact]
        public void EveryPlanForecastsAndIsCheckedAgainstHitAndMiss()
        {
            // Fixed seed 7, so draws and outcomes repeat from run to run.
            var rnd = new Random(7);
            LotteryData last = null;
            // Twelve chained draws of ten numbers in 1..10; last is term 12 and links back to the
            // rest.
            for (int t = 1; t <= 12; t++) last = Draw(t, last, Enumerable.Range(0, 10).Select(x => rnd.Next(1, 11)).ToArray());
            var plans = App.CurClient.NormManager.GetDataPlanList();
            // Expects one distinct plan class for all PlanType values but one.
            Assert.Equal(Enum.GetValues(typeof(PlanType)).Length - 1, plans.Select(x => x.GetType()).Distinct().Count());
            foreach (IDataPlan plan in plans)
            {
                // Clamps DefaultDSCount into [MinDMSMCount, MaxDMSMCount]; e.g. min 1, default 5,
                // max 3 gives 3.
                var p = new PlanParameter(plan.MaxDMSMCount) { DMSMCount = Math.Max(plan.MinDMSMCount, Math.Min(plan.DefaultDSCount, plan.MaxDMSMCount)) };
                DMSMObject dmsm = plan.GetDMSM(last, p);
                // Checks one forecast against 300 random term-13 draws; a Result of 0 counts as a
                // miss.
                var results = Enumerable.Range(0, 300).Select(i => plan.CheckDMSMCorrection(Draw(13, last, Enumerable.Range(0, 10).Select(x => rnd.Next(1, 11)).ToArray()), dmsm).Result).ToList();
                Assert.True(results.Any(r => r != 0), plan.Name + " never hits");
                Assert.True(results.Any(r => r == 0), plan.Name + " never misses");
            }
        }

        [Fact]
        public void CustomPlanIsSavedListedAndDeleted()
        {
            // A fresh file name keeps saved custom plans from leaking between runs.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            var nm = NewManager("TALTANOR", path);
            // SaveCustomPlan reports success as 0 here, unlike EditData later, which reports it as
            // 1.
            var saved = nm.SaveCustomPlan("我的计划", PlanType.DSPlan, DMSMType.SM, new List<string> { "万位", "千位" }, "备注");
            Assert.Equal(0, saved.Result);
            // A second manager on the same path proves the plan was written to the file and is
            // listed under CustomPlanBuilder.GROUP.
            var plan = NewManager("TALTANOR", path).GetDataPlanList().Single(x => x.Name == "我的计划");
            Assert.Equal(CustomPlanBuilder.GROUP, plan.Group);
            Assert.Equal(0, nm.DeleteCustomPlan(nm.GetDataPlanList().Single(x => x.Name == "我的计划")).Result);
            Assert.DoesNotContain(NewManager("TALTANOR", path).GetDataPlanList(), x => x.Name == "我的计划");
            // The test expects deleting the first listed plan to be refused with a non-zero
            // result.
            Assert.NotEqual(0, nm.DeleteCustomPlan(nm.GetDataPlanList()[0]).Result);
        }

        /// <summary>BonusSettingsVModel → SaveBonus: after a restart the saved bonus is in CoreApp.Bonus, which plan verification reads.</summary>
        [Fact]
        public void SavedBonusReachesCoreAppBonusAfterRestart()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            // Pre-sets a different value so the saved 9.7 can be told apart.
            App.Bonus = new Dictionary<string, double> { { "定位胆", 19.4 } };
            NewManager("TALTANOR", path).SaveBonus(new BonuModel { Name = "定位胆", Value = 9.7 });
            // Resets the value after saving, so only the reload on the next line can bring 9.7
            // back into App.Bonus.
            App.Bonus = new Dictionary<string, double> { { "定位胆", 19.4 } };
            NewManager("TALTANOR", path);
            Assert.Equal(9.7, App.Bonus["定位胆"]);
        }

        [Fact]
        public void CheckExpForPlayTypeRefusesPositionsOutsideThePlayType()
        {
            var nm = NewManager("TALTANOR");
            var front2 = nm.PlayTypes.Single(x => x.TypeName == "前二玩法");
            // 和值 reads positions outside 前二玩法, so the check returns 0 with the first offending
            // position, 百位, as its remark.
            var refused = nm.CheckExpForPlayType("在(和值,1,2)", front2);
            Assert.Equal(0, refused.Result);
            Assert.Equal("百位", refused.Remarks);
            Assert.Equal(1, nm.CheckExpForPlayType("在(前二和值,1,2)", front2).Result);
        }
        /// <summary>DataNormEditWindow 检查代码: a code the parser cannot read is reported as a code error.</summary>
        [Fact]
        public void CheckNormCodeReportsAnUnreadableCode()
        {
            // A comma list followed by an index cannot be parsed; Remarks and Data together form
            // the message shown to the user.
            var result = NewManager("TALTANOR").CheckNormCode("万位,千位[1]");
            Assert.Equal(ResultCode.表达式错误, result.Result);
            Assert.Equal("指标代码错误：错误元数据：万位,千位[1]", result.Remarks + "：" + result.Data);
        }
        /// <summary>DataViewWindow → DataEditWindow / 删除: an older draw edited and one deleted reach DataSource, SaveData and LoadData.</summary>
        [Fact]
        public void EditedAndDeletedDrawsReachDataSourceAndSurviveSaveAndLoad()
        {
            var dm = new LotteryDataSourceManager();
            // Three tab-separated lines with comma-separated numbers; the false argument matters
            // for the later import.
            dm.ImportData("240101001\t1,2,3,4,5,6,7,8,9,10\t2024-01-01 09:00:00\r\n240101002\t2,1,3,4,5,6,7,8,9,10\t2024-01-01 09:05:00\r\n"
                + "240101003\t3,1,2,4,5,6,7,8,9,10\t2024-01-01 09:10:00", new[] { "\t" }, new[] { "," }, false);
            // Replaces the oldest draw's numbers with the reversed set; 1 is success for EditData
            // and DeleteData.
            Assert.Equal(1, dm.EditData(Draw(240101001, null, 10, 9, 8, 7, 6, 5, 4, 3, 2, 1)).Result);
            Assert.Equal(1, dm.DeleteData(240101002).Result);
            dm.SaveData();
            var loaded = new LotteryDataSourceManager();
            // Reads the saved file into a fresh manager through the non-public LoadData.
            typeof(LotteryDataSourceManager).GetMethod("LoadData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(loaded, null);
            // The file can go once loaded; both managers are checked from memory.
            File.Delete(dm.DataPath);
            foreach (var m in new[] { dm, loaded })
            {
                // Both the edited manager and the reloaded one must hold 001 and 003, with 10
                // first in 001 from the edit.
                Assert.Equal(new[] { 240101001, 240101003 }, m.DataSource.Select(x => x.Term));
                Assert.Equal(10, m.DataSource[0].Data[0].Value);
            }
            // With every draw deleted, an append import takes draws of any date again.
            dm.DeleteData(new List<int> { 240101001, 240101003 });
            dm.ImportData("240101002\t2,1,3,4,5,6,7,8,9,10\t2024-01-01 09:05:00", new[] { "\t" }, new[] { "," });
            Assert.Equal(new[] { 240101002 }, dm.DataSource.Select(x => x.Term));
        }

        /// <summary>CloudPlanPage: the getud list, then the chosen plan through CoreClient.UpdateCloudPlan's callback into LotteryCloudPlanManager.</summary>
        [Fact]
        public void CloudPlanListAndChosenPlanDataComeFromGetud()
        {
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new ApiServer.StandInServer(Path.Combine(AppContext.BaseDirectory, "ApiData.json"), port);
            server.Start();
            try
            {
                var http = new System.Net.Http.HttpClient();
                Func<string, XElement> get = url => XElement.Parse(http.GetStringAsync(url).Result);
                // The password hash is SHA-256 of the password; the PreLogin sign hashes service,
                // user name and that hash.
                string vip = server.BaseUrl + "/vip", pwd = taltanor.Security.Cryptography.EncryptSHA256("demo123");
                var pre = get(vip + "?Action=PreLogin6&Service=PK10&UserName=demo&SafeSign=" + taltanor.Security.Cryptography.EncryptSHA256("PK10demo" + pwd)).Element("Data");
                var client = App.CurClient;
                client.SessionID = pre.Attribute("SessionID").Value;
                // SessionCode is the hash of the returned code plus the password hash; Login signs
                // service, session id and SessionCode.
                client.SessionCode = taltanor.Security.Cryptography.EncryptSHA256(pre.Attribute("SessionCode").Value + pwd);
                get(vip + "?Action=Login&Service=PK10&SessionID=" + client.SessionID + "&SafeSign=" + taltanor.Security.Cryptography.EncryptSHA256("PK10" + client.SessionID + client.SessionCode));
                App.ActualServiceUrl = vip;
                Public.apiUrl = server.BaseUrl;
                Public.cid = "2";

                string query = "Action=getud&Service=PK10&SessionID=" + client.SessionID + "&Type=bjpk10&PageIndex=1&PageSize=50";
                // getud is signed by hashing the query plus SessionCode; the list must hold
                // exactly one plan.
                var list = get(vip + "?" + query + "&Sign=" + taltanor.Security.Cryptography.EncryptSHA256(query + client.SessionCode)).Element("UserDiggInfos");
                var plan = new UserDiggInfo();
                plan.LoadXml(list.Elements().Single());
                Assert.Equal("demo-冠军定位", plan.Title);

                ObjectResult result = null;
                client.CloudPlanManager.SetNewCloudPlan(plan.UserName);
                // With the demo user's service state still unset, the callback reports 1 but the
                // plan stays Unauthorized while draws are still loaded.
                client.UpdateCloudPlan(r => result = r);
                Assert.Equal(1, result.Result);
                Assert.Equal(CloudPlanState.Unauthorized, client.CloudPlanManager.State);
                Assert.NotEmpty(client.DataManager.DataSource);

                // Service state 2 for demo makes the next update return the plan text with state
                // Norm.
                server.SetServiceState("demo", 2);
                client.UpdateCloudPlan(r => result = r);
                Assert.Equal(CloudPlanState.Norm, client.CloudPlanManager.State);
                Assert.Equal("冠军定位：01 03 05 07 09", client.CloudPlanManager.PlanData);
            }
            finally
            {
                // Runs even when an assert fails, so the server stops and the client's data file
                // is removed.
                server.Stop();
                File.Delete(App.CurClient.DataManager.DataPath);
            }
        }
    }
}

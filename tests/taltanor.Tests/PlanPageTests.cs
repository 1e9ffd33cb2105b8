/*
 * Tests the plan-chasing executor and the plan verification view model against the app that
 * EngineTests' static constructor starts. Draws builds a seeded sequence of draws, and Param gives
 * a plan the parameter it needs. Those feed DataPlanExecutor.ExecutePlan, whose cycles are then
 * rechecked against the plan's own forecast and correction. Verify swaps the shared client's data
 * source and the lottery's number infos through reflection, then restores both in a finally block.
 */
using System.Collections.Generic;
using System.Linq;
using taltanor.CP.app;
using taltanor.CP.core;
using Xunit;

namespace taltanor.Tests
{
    /// <summary>Plan runs of the 计划追号 page (DataPlanSubPage calls DataPlanExecutor) on the plans of the app that EngineTests starts.</summary>
    public class PlanPageTests
    {
        /// <summary>
        /// Builds count draws of ten positions, each holding a shuffle of 1 to 10, with terms
        /// starting at 1001.
        /// </summary>
        static List<LotteryData> Draws(int count)
        {
            // Runs EngineTests' static constructor first, so that LotteryData can rely on the app
            // it starts.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(EngineTests).TypeHandle);
            // A fixed seed keeps the shuffles, and so every forecast and hit, the same on each
            // run.
            var rnd = new System.Random(3);
            var list = new List<LotteryData>();
            for (int t = 0; t < count; t++)
            {
                // Each draw is linked to the one before it; the first draw gets null.
                var d = new LotteryData(10, list.LastOrDefault()) { Term = 1001 + t };
                var order = Enumerable.Range(1, 10).OrderBy(x => rnd.Next()).ToArray();
                for (int i = 0; i < 10; i++) d.Data[i].Value = order[i];
                list.Add(d);
            }
            return list;
        }

        /// <summary>
        /// Gives the plan a parameter that starts at the plan's minimum count and chases for cycle
        /// terms, with its modulus reset.
        /// </summary>
        static PlanParameter Param(IDataPlan plan, int cycle)
        {
            var p = new PlanParameter(plan.MaxDMSMCount) { DMSMCount = plan.MinDMSMCount, PlanCycle = cycle };
            p.ResetModulus();
            return p;
        }

        [Fact]
        public void ExecutePlanSettlesEachCycleAtItsFirstHitOrItsLastTermAndEndsWithThePendingForecast()
        {
            var data = Draws(40);
            var plan = CoreApp.Current.CurrentClient.NormManager.GetDataPlanList()[0];
            var p = Param(plan, 3);
            var results = DataPlanExecutor.ExecutePlan(plan, p, data, 30, false, 0, 0);
            // The last result is the forecast still waiting for draws, marked by -1.
            Assert.Equal(-1, results.Last().Result);
            int index = data.FindIndex(x => x.Term == results[0].StartTerm);
            // The first cycle is expected to start at the eleventh draw.
            Assert.Equal(10, index);
            foreach (var r in results.Take(results.Count - 1))
            {
                Assert.Equal(data[index].Term, r.StartTerm);
                // Each cycle's forecast comes from the draw just before its first term.
                Assert.Equal(plan.GetDMSM(data[index - 1], p).PresentString, r.Data.PresentString);
                // Re-checks every term the cycle actually covered; ActualEndTermIndex is
                // zero-based, so 0 means one term.
                var checks = Enumerable.Range(index, r.ActualEndTermIndex.Value + 1).Select(i => plan.CheckDMSMCorrection(data[i], r.Data).Result).ToList();
                Assert.All(checks.Take(checks.Count - 1), x => Assert.Equal(0, x));
                Assert.Equal(checks.Last(), r.Result);
                // A zero result is allowed only when the cycle ran all three of its terms without
                // a hit.
                Assert.True(r.Result != 0 || r.ActualEndTermIndex == 2);
                // The next cycle starts right after the last term this one covered.
                index += checks.Count;
            }
        }

        [Fact]
        public void FixedStartTermKeepsTheCyclesInPlaceWhenANewDrawComes()
        {
            var data = Draws(41);
            var plan = CoreApp.Current.CurrentClient.NormManager.GetDataPlanList()[0];
            var p = Param(plan, 5);
            // The same parameter object is reused, so whatever the first run stores in it carries
            // into the second.
            var before = DataPlanExecutor.ExecutePlan(plan, p, data.Take(40).ToList(), 30, true, 0, 0);
            var after = DataPlanExecutor.ExecutePlan(plan, p, data, 30, true, 0, 0);
            var settled = before.Take(before.Count - 1).Select(x => x.StartTerm).ToList();
            // After one more draw, the last three settled cycles of the first run must still start
            // on the same terms.
            Assert.Equal(settled.Skip(settled.Count - 3), after.Select(x => x.StartTerm).Intersect(settled).TakeLast(3));
            // With a fixed start term, the executor writes the first cycle's start term back into
            // the parameter.
            Assert.Equal(after[0].StartTerm, p.LatestStartTerm);
        }

        [Fact]
        public void HotBaseForecastRunsFromTheFirstDraw()
        {
            // 回追热胆大底 counts its hot numbers over the last six draws, fewer at the start of the data.
            var data = Draws(3);
            var plan = CoreApp.Current.CurrentClient.NormManager.GetDataPlanList().First(x => x.Name == "前二回追热胆大底");
            // With three draws and a one-term cycle, three results are expected, so the plan
            // already forecasts from the first draw.
            Assert.Equal(3, DataPlanExecutor.ExecutePlan(plan, Param(plan, 1), data, 30, false, 0, 0).Count);
        }

        [Fact]
        public void StreaksCountSettledCyclesOnly()
        {
            // The trailing -1 is the pending forecast, and the expected counts leave it out.
            var results = new[] { int.MaxValue, 0, 0, 2, int.MaxValue, 0, -1 }.Select(x => new DMSMResult { Result = x, ActualEndTermIndex = 0 }).ToList();
            Assert.Equal(new[] { 2, 0, 2, 1 }, DataPlanExecutor.GetContinuationProperties(results, 1).Data);
        }

        [Fact]
        public void ResultTermsShowTheirLastDigits()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(EngineTests).TypeHandle);
            // bjpk10 has 179 draws a day, so a term shows its last three digits.
            Assert.Equal("045 - 047期", new DMSMResult { StartTerm = 261214045, EndTerm = 261214047 }.GetPlanRegionString());
            // Short terms are zero-padded to three digits.
            Assert.Equal("007期", new DMSMResult { StartTerm = 7, EndTerm = 7 }.GetPlanRegionString());
        }

        /// <summary>计划验证: PlanVerificationContentVModel.RefushData with a cycle of one on the given draws and CoreApp.LoadBonus's table, under a lottery whose numbers run to maxNumber; each row's 盈亏.</summary>
        static List<double> Verify(int maxNumber, string play, string numbers, params int[][] draws)
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(EngineTests).TypeHandle);
            var bf = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            // LoadBonus is non-public, so it is invoked by reflection to fill the bonus table that
            // verification reads.
            typeof(CoreApp).GetMethod("LoadBonus", bf).Invoke(CoreApp.Current, null);
            var client = CoreApp.Current.CurrentClient;
            // Installs a fresh PlanQunFaFormat on the shared client before the view model is
            // built.
            typeof(CoreClient).GetProperty("PlanQunFaFormatManager").SetValue(client, new PlanQunFaFormat());
            var saved = client.DataManager.DataSource;
            var info = CoreApp.Current.CurrentLotteryInfo;
            var infos = info.NumberInfos;
            // Gives one number info, numbered to maxNumber, for each position of the first draw.
            typeof(LotteryInfo).GetProperty("NumberInfos").SetValue(info, draws[0].Select((x, i) => new LotteryNumberInfo("第" + i + "位", maxNumber, 0)).ToList());
            LotteryData last = null;
            // Terms start at 1001, and each draw is chained to the one before it.
            client.DataManager.DataSource = draws.Select((d, t) => last = EngineTests.Draw(1001 + t, last, d)).ToList();
            try
            {
                var vm = new taltanor.ViewModels.PlanVerificationContentVModel(play) { NumStr = numbers, ClycleCount = 1 };
                vm.RefushData();
                return vm.CachePlanDatas.Select(x => x.Profit).ToList();
            }
            finally
            {
                // Restores the shared client and lottery so that later tests see the original
                // data.
                client.DataManager.DataSource = saved;
                typeof(LotteryInfo).GetProperty("NumberInfos").SetValue(info, infos);
            }
        }

        /// <summary>
        /// Each expected list has one more row than there are draws, and that last row has a profit
        /// of 0.
        /// </summary>
        [Fact]
        public void VerificationPaysTheBonusEntryOfThePlayAndItsHit()
        {
            // 三星组选 pays 三星组三 on a pair and 三星组六 on three different numbers; two bets cost 4 a term.
            Assert.Equal(new[] { 640 - 4.0, 320 - 4.0, -4, 0 }, Verify(9, "三星组选", "112,123", new[] { 2, 1, 1, 0, 0 }, new[] { 3, 2, 1, 0, 0 }, new[] { 9, 9, 9, 0, 0 }));
            // 不定位胆 looks at all five numbers, so it pays 五星不定位.
            Assert.Equal(new[] { 3.8 - 2, -2, 0 }, Verify(9, "不定位胆", "7", new[] { 0, 1, 2, 3, 7 }, new[] { 0, 1, 2, 3, 4 }));
        }

        [Fact]
        public void VerificationReadsEachDigitWithoutSpacesAsOneNumber()
        {
            // 定位胆 "123" is three bets on the first number: 2 hits, 5 misses.
            Assert.Equal(new[] { 19.4 - 6, -6, 0 }, Verify(9, "定位胆", "123", new[] { 2, 0, 0, 0, 0 }, new[] { 5, 0, 0, 0, 0 }));
            // Under 11选5 (numbers to 11) two characters are one number: "10,11" is two bets; 10 hits, 1 misses.
            Assert.Equal(new[] { 19.4 - 4, -4, 0 }, Verify(11, "定位胆", "10,11", new[] { 10, 2, 3, 4, 5 }, new[] { 1, 2, 3, 4, 5 }));
        }
    }
}

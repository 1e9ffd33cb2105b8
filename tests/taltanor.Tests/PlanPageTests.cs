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
        static List<LotteryData> Draws(int count)
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(EngineTests).TypeHandle);
            var rnd = new System.Random(3);
            var list = new List<LotteryData>();
            for (int t = 0; t < count; t++)
            {
                var d = new LotteryData(10, list.LastOrDefault()) { Term = 1001 + t };
                var order = Enumerable.Range(1, 10).OrderBy(x => rnd.Next()).ToArray();
                for (int i = 0; i < 10; i++) d.Data[i].Value = order[i];
                list.Add(d);
            }
            return list;
        }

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
            Assert.Equal(-1, results.Last().Result);
            int index = data.FindIndex(x => x.Term == results[0].StartTerm);
            Assert.Equal(10, index);
            foreach (var r in results.Take(results.Count - 1))
            {
                Assert.Equal(data[index].Term, r.StartTerm);
                Assert.Equal(plan.GetDMSM(data[index - 1], p).PresentString, r.Data.PresentString);
                var checks = Enumerable.Range(index, r.ActualEndTermIndex.Value + 1).Select(i => plan.CheckDMSMCorrection(data[i], r.Data).Result).ToList();
                Assert.All(checks.Take(checks.Count - 1), x => Assert.Equal(0, x));
                Assert.Equal(checks.Last(), r.Result);
                Assert.True(r.Result != 0 || r.ActualEndTermIndex == 2);
                index += checks.Count;
            }
        }

        [Fact]
        public void FixedStartTermKeepsTheCyclesInPlaceWhenANewDrawComes()
        {
            var data = Draws(41);
            var plan = CoreApp.Current.CurrentClient.NormManager.GetDataPlanList()[0];
            var p = Param(plan, 5);
            var before = DataPlanExecutor.ExecutePlan(plan, p, data.Take(40).ToList(), 30, true, 0, 0);
            var after = DataPlanExecutor.ExecutePlan(plan, p, data, 30, true, 0, 0);
            var settled = before.Take(before.Count - 1).Select(x => x.StartTerm).ToList();
            Assert.Equal(settled.Skip(settled.Count - 3), after.Select(x => x.StartTerm).Intersect(settled).TakeLast(3));
            Assert.Equal(after[0].StartTerm, p.LatestStartTerm);
        }

        [Fact]
        public void StreaksCountSettledCyclesOnly()
        {
            var results = new[] { int.MaxValue, 0, 0, 2, int.MaxValue, 0, -1 }.Select(x => new DMSMResult { Result = x, ActualEndTermIndex = 0 }).ToList();
            Assert.Equal(new[] { 2, 0, 2, 1 }, DataPlanExecutor.GetContinuationProperties(results, 1).Data);
        }

        [Fact]
        public void ResultTermsShowTheirLastDigits()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(EngineTests).TypeHandle);
            // bjpk10 has 179 draws a day, so a term shows its last three digits.
            Assert.Equal("045 - 047期", new DMSMResult { StartTerm = 261214045, EndTerm = 261214047 }.GetPlanRegionString());
            Assert.Equal("007期", new DMSMResult { StartTerm = 7, EndTerm = 7 }.GetPlanRegionString());
        }
    }
}

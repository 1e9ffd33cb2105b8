/*
 * Checks the expression engine and the plan classes. Eval binds up to five draw values to the
 * variables a to e, with 和值 defined as 相加(a,b,c), and most theories evaluate against the draw 3,
 * 7, 5. The plan tests build position norms on the running app's basic variables, use ten-position
 * draws, and use a PlanParameter with a fixed modulus table so that picks can be repeated.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using taltanor.CP.app;
using taltanor.DataEngine;
using Xunit;

namespace taltanor.Tests
{
    public class DataEngineTests
    {
        /// <summary>Evaluates an expression on one draw bound to the variables a..e, as the plans do.</summary>
        static float Eval(string expr, params float[] draw)
        {
            // The variables are created before the function so it can bind them, and their data is
            // filled in afterwards.
            var vars = "abcde".Select(c => new DataVariable(c.ToString())).ToArray();
            var fn = NumberFunction.CreateFunction(expr, vars, new Dictionary<string, string> { { "和值", "相加(a,b,c)" } });
            // Positions past the given draw are NaN.
            for (int i = 0; i < vars.Length; i++) vars[i].Data = new DataVector { Value = i < draw.Length ? draw[i] : float.NaN };
            return fn.GetData();
        }

        /// <summary>
        /// With 3, 7, 5: 跨度(a,b,c) is 7-3=4, dividing by 相减(b,b)=0 gives NaN, and 相加(a[0,0],b) is
        /// 3+7=10.
        /// </summary>
        [Theory]
        [InlineData("相减(a,b)", 6)]          // digit subtraction: 3-7 wraps to 6
        [InlineData("取模(和值,4)", 3)]       // named norm expanded: (3+7+5)%4
        [InlineData("相除(a,相减(b,b))", float.NaN)]
        [InlineData("跨度(a,b,c)", 4)]
        [InlineData("相加(a[0,0],b)", 10)]   // a variable with two indices is one argument
        public void Arithmetic(string expr, float expected) => Assert.Equal(expected, Eval(expr, 3, 7, 5));

        /// <summary>
        /// 不等于(a,b,b) is 0 because its third argument equals its second.
        /// </summary>
        [Theory]
        [InlineData("大于(b,a,c)", 0)]        // 7>3 but 3<5: each argument against the one before
        [InlineData("大等于(b,a,c)", 0)]
        [InlineData("小等于(a,b,c)", 0)]
        [InlineData("小于(a,b,c)", 0)]
        [InlineData("不等于(c,a,b)", 1)]
        [InlineData("不等于(a,b,b)", 0)]
        [InlineData("等于(a,b)", 0)]
        public void Comparison(string expr, float expected) => Assert.Equal(expected, Eval(expr, 3, 7, 5));

        /// <summary>
        /// Because 等于(a,b) is 0, the expected 0 means 范围(c,6,9) is also 0 for c=5.
        /// </summary>
        [Theory]
        [InlineData("并(大于(b,a),不(等于(a,c)))", 1)]
        [InlineData("或(等于(a,b),范围(c,6,9))", 0)]
        public void Logic(string expr, float expected) => Assert.Equal(expected, Eval(expr, 3, 7, 5));

        /// <summary>
        /// 在(a,1,3) is 1 for a=3, and 不在(b,1,3) is 1 for b=7.
        /// </summary>
        [Theory]
        [InlineData("在(a,1,3)", 1)]
        [InlineData("不在(b,1,3)", 1)]
        [InlineData("在(441232,a)", 1)]     // 44 code: 3 is a middle digit
        [InlineData("在(441232,2)", 0)]     // 2 is also the last digit
        [InlineData("在(5512345,5)", 0)]    // 55 code: 5 is the last digit
        [InlineData("在(中间(b,a,c,b),b)", 0)]
        [InlineData("在(中间(b,a,c,b),a)", 1)]
        public void Membership(string expr, float expected) => Assert.Equal(expected, Eval(expr, 3, 7, 5));

        /// <summary>
        /// 组选(b,a,c) turns the digits 7, 3, 5 into 357, their sorted order read as one number.
        /// </summary>
        [Theory]
        [InlineData("二大小(b,a)", 2)]
        [InlineData("多类型(a,a,b,c,a)", 4)]
        [InlineData("连号(b,c,6,8)", 3)]   // 5678: four in a row
        [InlineData("二奇偶(a,4)", 2)]
        [InlineData("二质合(8,b)", 3)]
        [InlineData("奇偶比(a,b,4)", 2)]
        [InlineData("组选(b,a,c)", 357)]
        [InlineData("形态(a,c,a)", 2)]
        public void Patterns(string expr, float expected) => Assert.Equal(expected, Eval(expr, 3, 7, 5));

        [Fact]
        public void AmplitudeIsDistanceFromPreviousRow()
        {
            // Three one-value rows, 3, 8 and 6: 振幅 gives |8-3|=5 and |6-8|=2, and the first row,
            // which has no previous row, reports its own value 3.
            var rows = new[] { 3f, 8f, 6f }.Select(v => new[] { new DataVector { Value = v } }).ToList();
            var helper = new MultNumberFunctionHelper(new[] { "振幅(a,0)" }, new[] { new DataVariable("a") }, rows, null);
            Assert.Equal(new[] { 3f, 5f, 2f }, helper.GetData().Select(r => r[0]));
        }

        [Fact]
        public void DefaultPickCountFollowsMaximum()
        {
            var norms = new[] { "万", "千" }.Select(n => new LotteryDataNorm(XElement.Parse("<Norm Name='" + n + "' Expression='a' MaxValue='9' MinValue='0'/>"))).ToList();
            var plan = XElement.Parse("<Plan Name='p' MaxValue='9' MinValue='0'/>");
            var qh = new Extend_QHPlan();
            qh.LoadXml(plan);
            var dx = new Extend_DXPlan(norms);
            dx.LoadXml(plan);
            var hz = new Extend_HZRDDXPlan(norms);
            hz.LoadXml(plan);
            // With MaxValue 9 and MinValue 0, Extend_QHPlan defaults to 6 and the other three
            // plans default to 10.
            Assert.Equal(new[] { 6, 10, 10, 10 }, new[] { qh.DefaultDSCount, new ExtendNormPlan(plan, norms).DefaultDSCount, dx.DefaultDSCount, hz.DefaultDSCount });
        }

        [Fact]
        public void NextTermOfDateStyleTermKeepsTheDate()
        {
            var info = new LotteryInfo("x", "x", null, null, LotteryArrangement.RepeatPermutation, 3, 1, 120);
            // Term 240101045 advanced by one becomes 240101046, with its leading digits unchanged.
            Assert.Equal("240101046", info.GetNextDataTerm("240101045", 1));
        }

        /// <summary>Norms on the first count draw positions of the app that EngineTests starts.</summary>
        static List<LotteryDataNorm> PositionNorms(int min, int max, int count)
        {
            // Runs EngineTests' static constructor so CoreApp.Current is set before its norm
            // manager is used.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(EngineTests).TypeHandle);
            var vars = CoreApp.Current.CurrentClient.NormManager.NewBasicNormVariables();
            // Norm i has the i-th basic variable as its whole expression, over the given value
            // range.
            return Enumerable.Range(0, count).Select(i => new LotteryDataNorm(XElement.Parse("<Norm Name='n" + i + "' Expression='" + vars[i].Name + "' MaxValue='" + max + "' MinValue='" + min + "'/>"))).ToList();
        }

        static LotteryData Draw(int term, params int[] numbers)
        {
            var d = new LotteryData(10, null) { Term = term };
            // Positions with no number get i+1, so Draw(1, 3, 4) is 3, 4, 3, 4, 5, 6, 7, 8, 9, 10.
            for (int i = 0; i < 10; i++) d.Data[i].Value = i < numbers.Length ? numbers[i] : i + 1;
            return d;
        }

        static PlanParameter Param(int count)
        {
            var p = new PlanParameter(10) { DMSMCount = count };
            // Fixed bytes i*37+11, wrapping past 255, make the pick sequences the same on every
            // run.
            for (int i = 0; i < p.Modulus.Length; i++) p.Modulus[i] = (byte)(i * 37 + 11);
            return p;
        }

        [Fact]
        public void ExtendNormPlanScoresDrawnTupleAsHit()
        {
            var plan = new ExtendNormPlan(XElement.Parse("<Plan Name='p' DSType='0'/>"), PositionNorms(1, 10, 2));
            var dmsm = new DMSMObject { ActualValue = new List<int[]> { new[] { 3, 4 } } };
            // The predicted tuple 3, 4 matches the first two positions of Draw(1, 3, 4) and scores
            // int.MaxValue, while the swapped draw 4, 3 scores 0, so order counts.
            Assert.Equal(int.MaxValue, plan.CheckDMSMCorrection(Draw(1, 3, 4), dmsm).Result);
            Assert.Equal(0, plan.CheckDMSMCorrection(Draw(1, 4, 3), dmsm).Result);
        }

        [Fact]
        public void ExtendNormPlanRenxuanWithTwoDigitNumbers()
        {
            var plan = new ExtendNormPlan(XElement.Parse("<Plan Name='p' Group='任选二' StandardCount='2'/>"), PositionNorms(1, 10, 3));
            Assert.Equal(4, plan.GetDMSM(Draw(1, 3, 4, 5), Param(2)).ValueList.Count);
        }

        [Fact]
        public void HistoryPlanShowsValuesMissingFromMap()
        {
            LotteryDataNorm.LoadMaps(XElement.Parse("<Maps><Map Name='m'><Item Key='1' Value='one'/></Map></Maps>"));
            var norm = PositionNorms(0, 9, 1)[0];
            norm.MapName = "m";
            // Value 1 is shown through map m as one, while 0, which has no map entry, appears as
            // itself.
            Assert.Equal("0 one", new Extend_LSHZPlan(norm).GetDMSM(Draw(1, 1), Param(2)).PresentString);
        }

        [Fact]
        public void ConsecutivePlanDrawsEachPickFromItsOwnIndex()
        {
            var plan = new LXDSPlan(PositionNorms(0, 9, 1));
            plan.LoadXml(XElement.Parse("<Plan Name='p' Count='1'/>"));
            var picks = ((List<List<int>>)plan.GetDMSM(Draw(7, 3), Param(3)).ActualValue)[0];
            var p = Param(3);
            // Each of the three picks must equal GetNextValue for its own index j; both sides are
            // sorted, so the order of the picks does not matter.
            Assert.Equal(Enumerable.Range(0, 3).Select(j => p.GetNextValue(j, 3, 7, 0, 9)).OrderBy(x => x), picks.OrderBy(x => x));
        }
    }
}

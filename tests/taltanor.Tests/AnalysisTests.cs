/*
 * Tests the static helpers of LotteryAnalysis and the custom norm life cycle of
 * LotteryNormManager. The custom norm test finds the shipped norm configuration by walking up from
 * the test output folder. It then saves, reloads, evaluates and deletes norms against a new
 * temporary file, so each run starts with no custom norms.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using myDataTypeDefi;
using taltanor.CP.app;
using taltanor.CP.core;
using Xunit;

namespace taltanor.Tests
{
    public class AnalysisTests
    {
        [Fact]
        public void YiLouListsHoldCurrentThenEarlierOmissions()
        {
            // The omission lists for values 0 to 2 over the sequence 1, 0, 1, 2; by the test's
            // name, each list starts with the current omission and then holds the earlier ones.
            var yilou = LotteryAnalysis.GetYiLouData(new float[] { 1, 0, 1, 2 }, Enumerable.Range(0, 3));
            Assert.Equal(new[] { 1, 2 }, yilou[0]);
            Assert.Equal(new[] { 0, 1, 1 }, yilou[1]);
            Assert.Equal(new[] { 3, 0 }, yilou[2]);
        }

        [Fact]
        public void CountValuesListsUnseenNumbersAndSkipsNaN()
        {
            // Every value in the range 0 to 3 gets a key even if unseen (0 and 2 count 0), a value
            // outside the range (12) still gets a key, and NaN gets none.
            var counts = LotteryAnalysis.CountValues(new[] { 3f, 3f, float.NaN, 1f, 12f }, 0, 3);
            Assert.Equal(new float[] { 0, 1, 2, 3, 12 }, counts.Keys);
            Assert.Equal(new[] { 0, 1, 0, 2, 1 }, counts.Values);
        }

        [Fact]
        public void CustomNormIsCheckedSavedComputedAndDeleted()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "taltanor"))) dir = dir.Parent;
            string config = XElement.Load(Path.Combine(dir.FullName, "taltanor", "src", "CP", "app", "Configs", "NormConfig_TALTANOR.xml")).ToString();
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            var nm = new LotteryNormManager(config, path);
            Func<string, string, ObjectResult> save = (name, code) => nm.SaveCustomNorm(new LotteryDataNorm(name) { Expression = code, MinValue = 0, MaxValue = 99 });

            // Saves return 0 on success. The refused saves below reuse the built-in name 和值, leave
            // a parenthesis open, and would make 双和 depend on 三和, which itself depends on 双和.
            Assert.Equal(0, save("双和", "相加(和值,和值)").Result);
            Assert.NotEqual(0, save("和值", "万位").Result);
            Assert.NotEqual(0, save("坏指标", "相加(和值").Result);
            Assert.Equal(0, save("三和", "相加(双和,和值)").Result);
            Assert.NotEqual(0, save("双和", "三和").Result);

            var reloaded = new LotteryNormManager(config, path);
            LotteryDataNorm norm = reloaded.GetNorm("双和");
            Assert.Equal(LotteryDataNorm.CUSTOMGROUP, norm.Group);
            var draw = new LotteryData(5, null) { Term = 1 };
            for (int i = 0; i < 5; i++) draw.Data[i].Value = i + 1;
            // Draw 1, 2, 3, 4, 5 gives 30, twice the value 15 that 和值 takes for these five
            // positions.
            Assert.Equal(new[] { 30f }, LotteryAnalysis.GetNormValues(reloaded, norm, new List<LotteryData> { draw }));

            // Order matters: 双和 is refused while 三和 still uses it, and the built-in 和值 is refused;
            // once 三和 is gone, 双和 deletes and a fresh manager no longer finds it.
            Assert.NotEqual(0, nm.DeleteCustomNorm(nm.GetNorm("双和")).Result);
            Assert.NotEqual(0, nm.DeleteCustomNorm(nm.GetNorm("和值")).Result);
            Assert.Equal(0, nm.DeleteCustomNorm(nm.GetNorm("三和")).Result);
            Assert.Equal(0, nm.DeleteCustomNorm(nm.GetNorm("双和")).Result);
            Assert.Null(new LotteryNormManager(config, path).GetNorm("双和"));
        }
    }
}

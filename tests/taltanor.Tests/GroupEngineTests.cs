/*
 * Tests grouped number generation: ExecGroup filtering supplied entries against a secondary
 * pattern, full PK10 front-two enumeration, and stepping through distinct combinations. ExecGroup
 * hands its result to a callback, so each test waits on a ManualResetEventSlim for up to five
 * seconds before reading it. The last two tests drive the combination units directly and call
 * GroupDataEngine2's non-public methods by reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using myDataTypeDefi;
using taltanor.CP.app;
using taltanor.CP.core;
using taltanor.DataEngine;
using taltanor.Models;
using Xunit;

namespace taltanor.Tests
{
    public class GroupEngineTests
    {
        /// <summary>Runs ExecGroup over the given entries as the group pages do, and returns what the callback gets.</summary>
        static List<string> Kept(string condition, byte[][] entries, List<byte> pattern)
        {
            // One variable per entry position, named a to d, so entries can have at most four
            // numbers.
            var vars = "abcd".Take(entries[0].Length).Select(c => new DataVariable(c.ToString())).ToArray();
            foreach (var v in vars) v.Data = new DataVector();
            // One condition with one pattern, one allowed hit, split equal to the pattern length,
            // and group-select on, so matching ignores order.
            var model = new SecondaryModel
            {
                cptCount = 1,
                arrlist = new List<List<List<byte>>> { new List<List<byte>> { pattern } },
                winnersNum = new List<List<int>> { new List<int> { 1 } },
                splitNum = new List<int> { pattern.Count },
                zuhao = new List<bool> { true },
            };
            List<List<byte>> result = null;
            var done = new ManualResetEventSlim();
            new GroupDataEngineBase().ExecGroup(NumberFunction.CreateFunction(condition, vars, null), vars,
                new LotteryPlayType("test", Enumerable.Range(0, vars.Length)), new BasicDataObject<bool> { Data = true }, model,
                (r, over, m) => { result = r; done.Set(); }, entries.Select(e => e.ToList()).ToList());
            Assert.True(done.Wait(5000));
            // Joins each kept entry's numbers, e.g. {3, 2, 1} becomes "321".
            return result.Select(r => string.Concat(r)).ToList();
        }

        [Fact]
        public void ThreeNumberEntriesMatchTriplePatternOrderFree()
        {
            var entries = new[] { new byte[] { 3, 2, 1 }, new byte[] { 4, 5, 6 }, new byte[] { 1, 2, 7 }, new byte[] { 1, 2, 5 }, new byte[] { 1, 2, 3 }, new byte[] { 2, 1, 3 } };
            // 456 fails the sum below 9; 127 and 125 are not a reordering of 123; the other three
            // pass both and are expected in ascending order.
            Assert.Equal(new[] { "123", "213", "321" }, Kept("小于(相加(a,b,c),9)", entries, new List<byte> { 1, 2, 3 }));
        }

        [Fact]
        public void FourNumberEntriesMatchQuadPattern()
        {
            var entries = new[] { new byte[] { 4, 3, 2, 1 }, new byte[] { 5, 6, 7, 8 }, new byte[] { 1, 2, 3, 4 } };
            // Condition "1" keeps everything, so only the pattern decides: 5678 drops out.
            Assert.Equal(new[] { "1234", "4321" }, Kept("1", entries, new List<byte> { 1, 2, 3, 4 }));
        }

        [Fact]
        public void Pk10FrontTwoListsNoNumberTwice()
        {
            // Runs EngineTests' static setup so the shared PK10 client exists even if this test
            // runs first.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(EngineTests).TypeHandle);
            var vars = CoreApp.Current.CurrentClient.NormManager.NewBasicNormVariables();
            foreach (var v in vars) v.Data = new DataVector();
            List<List<byte>> result = null;
            var done = new ManualResetEventSlim();
            // No model and no entries, so the engine enumerates itself: ten numbers over two
            // positions with no repeat gives 10 × 9 = 90.
            new GroupDataEngineBase().ExecGroup(NumberFunction.CreateFunction("1", vars, null), vars, new LotteryPlayType("前二玩法", new[] { 0, 1 }),
                new BasicDataObject<bool> { Data = true }, null, (r, over, m) => { result = r; done.Set(); }, null);
            Assert.True(done.Wait(5000));
            Assert.Equal(90, result.Count);
            Assert.DoesNotContain(result, r => r[0] == r[1]);
        }

        [Fact]
        public void DistinctCombinationsStayInRange()
        {
            var data = new byte[3];
            GroupDataUnit_DistrinctCombination current = null;
            for (int i = 0; i < 3; i++)
            {
                // Three units share one byte array, one position each, linked through Prev and
                // Next; only the first gets the true flag.
                var unit = new GroupDataUnit_DistrinctCombination(data, i, new NumberDuring(4, 0), i == 0) { Prev = current };
                if (current != null) current.Next = unit;
                current = unit;
            }
            // Starts and steps from the last unit; the expected list is every strictly rising
            // triple of 0..4, C(5,3) = 10.
            current.InitData();
            var all = new List<string> { string.Concat(data) };
            while (current.GoNextData()) all.Add(string.Concat(data));
            Assert.Equal(new[] { "012", "013", "014", "023", "024", "034", "123", "124", "134", "234" }, all);
        }

        [Fact]
        public void DistinctCombinationGroupsEachRunThroughTheirOwnCombinations()
        {
            // Three groups of two positions over 0..2: each group takes 01, 02 or 12, the last group fastest.
            var engine = new GroupDataEngine2();
            var bf = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            // Six positions each over 0..2, paired by the groups as (0,1), (2,3) and (4,5).
            var dataMap = Enumerable.Repeat(new NumberDuring(2, 0), 6).ToList();
            var groups = new List<NumberDuring> { new NumberDuring(1, 0), new NumberDuring(3, 2), new NumberDuring(5, 4) };
            // Gets the first item from the non-public InitDataItem_3; GoNextData_3 then advances
            // it in place until it returns false.
            var item = (byte[])typeof(GroupDataEngine2).GetMethod("InitDataItem_3", bf).Invoke(engine, new object[] { dataMap, groups });
            var all = new List<string> { string.Concat(item) };
            while ((bool)typeof(GroupDataEngine2).GetMethod("GoNextData_3", bf).Invoke(engine, new object[] { dataMap, item, groups })) all.Add(string.Concat(item));
            var pairs = new[] { "01", "02", "12" };
            // 3 × 3 × 3 = 27 strings, with the first group changing slowest.
            Assert.Equal(from a in pairs from b in pairs from c in pairs select a + b + c, all);
        }
    }
}

/*
 * Enumerates every number tuple allowed by the current lottery's arrangement, tests each against a
 * NumberFunction, and hands the accepted tuples back through a callback. ExecGroup picks one of
 * four engines from CurrentLotteryInfo.Arrangement. Each engine starts a BackgroundWorker whose
 * loop writes the tuple into the shared DataVariable array, evaluates the function, records
 * matches, then steps the tuple with its own GoNextData helper. The loop stops when the space is
 * exhausted, the 100000 match cap is hit, or isRunning turns false. Per-position bounds come from
 * NumberInfos, and three engines also split positions into contiguous groups derived from
 * NumberGroups. Each engine mutates one byte array in place, so its helpers depend on being called
 * in the order the loop uses.
 */
using taltanor.CP.app;
using taltanor.DataEngine;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using myDataTypeDefi;
using System.Linq;
namespace taltanor.CP.core
{
    /// <summary>
    /// 程序生成数据引擎V2.6.0，该版本引擎支持0-9任意位数号码玩法生成
    /// </summary>
    public class GroupDataEngine2 : GroupDataEngineBase
    {
        /// <summary>
        /// 执行程序生成数据算法，算法2.5.1
        /// </summary>
        /// <param name="function"></param>
        /// <param name="variables"></param>
        /// <param name="playType"></param>
        /// <param name="isRunning"></param>
        /// <param name="secondaryModel"></param>
        /// <param name="callBack"></param>
        public override void ExecGroup(NumberFunction function, DataVariable[] variables, LotteryPlayType playType, BasicDataObject<bool> isRunning
            , taltanor.Models.SecondaryModel secondaryModel, Action<List<List<byte>>,bool,taltanor.Models.SecondaryModel> callBack)
        {
            // Arrangement values other than these four fall through the switch, so no worker
            // starts and callBack is never invoked.
            switch (CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurrentLotteryInfo.Arrangement)
            {
                case LotteryArrangement.RepeatPermutation:
                    ExecGroup_0(function, variables, playType, isRunning, secondaryModel, callBack);
                    break;
                case LotteryArrangement.DistrinctPermutation:
                    ExecGroup_1(function, variables, playType, isRunning, secondaryModel, callBack);
                    break;
                case LotteryArrangement.RepeatCombination:
                    ExecGroup_2(function, variables, playType, isRunning, secondaryModel, callBack);
                    break;
                case LotteryArrangement.DistrinctCombination:
                    ExecGroup_3(function, variables, playType, isRunning, secondaryModel, callBack);
                    break;
            }
        }

        #region 执行程序生成数据算法 0已经过测试

        /// <summary>
        /// Repeat permutation: every position runs independently across its own MinValue..MaxValue
        /// range, so the candidate count is the product of the range sizes; for example, three
        /// positions of 0-9 give 1000 tuples.
        /// </summary>
        private void ExecGroup_0(NumberFunction function, DataVariable[] variables, LotteryPlayType playType, BasicDataObject<bool> isRunning
            , taltanor.Models.SecondaryModel secondaryModel, Action<List<List<byte>>, bool, taltanor.Models.SecondaryModel> callBack)
        {
            // DoWork runs on a thread-pool thread, so function, variables and callBack are all
            // used off the caller's thread.
            BackgroundWorker worker = new BackgroundWorker();
            DoWorkEventHandler doWork = (s, ex) =>
            {
                // Locking on the engine instance serializes runs started on the same engine, and
                // callBack is invoked while the lock is still held.
                lock (this)
                {
                    bool maxed = false;
                    List<List<byte>> _datas = new List<List<byte>>();
                    // Position i of dataItem corresponds to variable index and NumberInfos key
                    // myIndexs[i].
                    var myIndexs = playType.NumberIndexs;
                    var dataMap = InitDataMap_0(playType);
                    var dataItem = InitDataItem_0(dataMap);
                    // If isRunning goes false, the loop ends and the handler returns without
                    // invoking callBack.
                    while (isRunning.Data)
                    {
                        //set numbers to function.
                        for (int i = 0; i < myIndexs.Count; i++)
                        {
                            // Each candidate is written into the shared variables before
                            // evaluation, so the function sees the current tuple.
                            variables[myIndexs[i]].Data.Value = dataItem[i];
                        }
                        // A GetData result of 1 marks the tuple as accepted; any other value drops
                        // it.
                        if (function.GetData() == 1)
                        {
                            // Once 100000 tuples are stored, the next accepted tuple is not
                            // stored, and the callback gets exactly 100000 entries with maxed set
                            // to true.
                            if (_datas.Count >= 100000)
                            {
                                function.ResetData();
                                maxed = true;
                                callBack.Invoke(_datas, maxed, secondaryModel);
                                return;
                            }
                            // ToList copies the array, which is required because dataItem is
                            // advanced in place on every iteration.
                            _datas.Add(dataItem.ToList());
                        }
                        // ResetData follows every GetData call, both here and on the capped exit
                        // above.
                        function.ResetData();
                        //执行算法逻辑，每运行一次判断一次中奖情况
                        if (GoNextData_0(dataMap, dataItem))
                        {
                            continue;
                        }
                        // When the space is exhausted, the callback receives every stored match,
                        // possibly an empty list, with maxed false.
                        callBack.Invoke(_datas, maxed, secondaryModel);
                        return;
                    }
                }
            };
            worker.DoWork += doWork;
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// 初始化数字维护空间 - 重复排列算法2.5.1
        /// </summary>
        /// <param name="playType"></param>
        /// <returns></returns>
        private List<NumberDuring> InitDataMap_0(LotteryPlayType playType)
        {
            // Bounds come from NumberInfos for each entry of NumberIndexs, in the same order,
            // narrowed to byte.
            List<NumberDuring> map = new List<NumberDuring>(playType.NumberIndexs.Count);
            foreach (var item in playType.NumberIndexs)
            {
                var numberInfo = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurrentLotteryInfo.NumberInfos[item];
                map.Add(new NumberDuring((byte)numberInfo.MaxValue, (byte)numberInfo.MinValue));
            }
            return map;
        }
        /// <summary>
        /// 初始化数字维护空间 - 重复排列算法2.5.15
        /// </summary>
        /// <param name="dataMap"></param>
        private byte[] InitDataItem_0(List<NumberDuring> dataMap)
        {
            // The first candidate has every position at its minimum.
            byte[] dataItem = new byte[dataMap.Count];
            for (int i = 0; i < dataItem.Length; i++)
            {
                dataItem[i] = dataMap[i].MinValue;
            }
            return dataItem;
        }
        /// <summary>
        /// 执行继续下一次数据程序 - 重复排列算法2.5.2
        /// </summary>
        /// <param name="dataMap"></param>
        /// <param name="dataItem"></param>
        /// <returns></returns>
        private bool GoNextData_0(List<NumberDuring> dataMap, byte[] dataItem)
        {
            // Odometer step from the last position: the first position below its maximum is
            // incremented, and positions to its right are left at their minimum. With two
            // positions of 0-9, [0,9] becomes [1,0].
            for (int i = dataItem.Length - 1; i > -1; i--)
            {
                if (dataItem[i] < dataMap[i].MaxValue)
                {
                    dataItem[i]++;
                    return true;
                }
                // A position already at its maximum wraps to its minimum and carries into the
                // position on its left.
                dataItem[i] = dataMap[i].MinValue;
            }
            // Every position wrapped, for example [9,9] to [0,0], so the enumeration is complete
            // and dataItem is back at its start.
            return false;
        }


        #endregion
        #region 不重复排列 1已经过测试

        /// <summary>
        /// Distinct permutation: positions take values in their own ranges, but a value may not
        /// repeat one already held by an earlier position. HasNumber checks this across the whole
        /// tuple, not just the current group.
        /// </summary>
        private void ExecGroup_1(NumberFunction function, DataVariable[] variables, LotteryPlayType playType, BasicDataObject<bool> isRunning
            , taltanor.Models.SecondaryModel secondaryModel, Action<List<List<byte>>, bool, taltanor.Models.SecondaryModel> callBack)
        {
            BackgroundWorker worker = new BackgroundWorker();
            DoWorkEventHandler doWork = (s, ex) =>
            {
                lock (this)
                {
                    bool maxed = false;
                    List<List<byte>> _datas = new List<List<byte>>();
                    var myIndexs = playType.NumberIndexs;
                    var groups = new List<NumberDuring>();
                    // With a single number group, the whole tuple is one group covering positions
                    // 0 to myIndexs.Count - 1.
                    if (CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurrentLotteryInfo.NumberGroups.Count == 1)
                    {
                        groups.Add(new NumberDuring((byte)(myIndexs.Count - 1), 0));
                    }
                    else
                    {
                        // With several number groups, each group in NumberGroups.Values
                        // enumeration order claims the next run of positions, sized by how many of
                        // its entries appear in myIndexs; groups with none are skipped. For groups
                        // [0,1,2] and [3,4] with myIndexs [1,2,3], the first group gets positions
                        // 0-1 and the second gets position 2. Positions are counted, not matched,
                        // so these ranges line up with the groups only when myIndexs lists each
                        // group's numbers contiguously and in that order.
                        var count = 0;
                        var preview = 0;
                        foreach (var item in CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurrentLotteryInfo.NumberGroups.Values)
                        {
                            preview = count;
                            foreach (var itm in item)
                            {
                                if (myIndexs.Contains(itm))
                                {
                                    count++;
                                }
                            }
                            if (count != preview)
                            {
                                // count - 1 is the group's last position and preview is its first;
                                // the stepping code reads them back as MaxValue and MinValue.
                                groups.Add(new NumberDuring((byte)(count - 1), (byte)preview));
                            }
                        }
                    }
                    var dataMap = InitDataMap_1(playType);
                    // The start tuple must already satisfy the distinctness rule, so
                    // InitDataItem_1 fills it through GoNextData_1b.
                    var dataItem = InitDataItem_1(dataMap, groups);
                    while (isRunning.Data)
                    {
                        //set numbers to function.
                        for (int i = 0; i < myIndexs.Count; i++)
                        {
                            variables[myIndexs[i]].Data.Value = dataItem[i];
                        }
                        if (function.GetData() == 1)
                        {
                            if (_datas.Count >= 100000)
                            {
                                function.ResetData();
                                maxed = true;
                                callBack.Invoke(_datas, maxed, secondaryModel);
                                return;
                            }
                            _datas.Add(dataItem.ToList());
                        }
                        function.ResetData();
                        //执行算法逻辑，每运行一次判断一次中奖情况
                        if (GoNextData_1(dataMap, dataItem, groups))
                        {
                            continue;
                        }
                        callBack.Invoke(_datas, maxed, secondaryModel);
                        return;
                    }
                }
            };
            worker.DoWork += doWork;
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// 初始化数字维护空间 - 重复排列算法2.5.1
        /// </summary>
        /// <param name="playType"></param>
        /// <returns></returns>
        private List<NumberDuring> InitDataMap_1(LotteryPlayType playType)
        {
            // Builds the same per-position bounds as InitDataMap_0.
            List<NumberDuring> map = new List<NumberDuring>(playType.NumberIndexs.Count);
            foreach (var item in playType.NumberIndexs)
            {
                var numberInfo = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurrentLotteryInfo.NumberInfos[item];
                map.Add(new NumberDuring((byte)numberInfo.MaxValue, (byte)numberInfo.MinValue));
            }
            return map;
        }
        /// <summary>
        /// 初始化数字维护空间 - 重复排列算法2.5.15
        /// </summary>
        /// <param name="dataMap"></param>
        /// <param name="groups"></param>
        private byte[] InitDataItem_1(List<NumberDuring> dataMap, List<NumberDuring> groups)
        {
            byte[] dataItem = new byte[dataMap.Count];
            for (int i = 0; i < dataItem.Length; i++)
            {
                dataItem[i] = dataMap[i].MinValue;
            }
            // Each group is filled left to right from its first position with the smallest values
            // not used earlier; with two positions of 0-1 this gives [0,1].
            for (int i = 0; i < groups.Count; i++)
            {
                GoNextData_1b(dataMap, dataItem, groups[i], groups[i].MinValue);
            }
            return dataItem;
        }
        /// <summary>
        /// 执行继续下一次数据程序 - 算法2.5.3
        /// </summary>
        /// <param name="dataMap"></param>
        /// <param name="dataItem"></param>
        /// <returns></returns>
        private bool GoNextData_1(List<NumberDuring> dataMap, byte[] dataItem, List<NumberDuring> groups)
        {
            // Advances to the next distinct tuple, returning false once no group can move.
            if (groups.Count == 1)
            {
                return GoNextData_1a(dataMap, dataItem, groups[0]);
            }
            // Groups are tried from the last one back. A group that cannot move has been reset to
            // its minimums by GoNextData_1a, and the next earlier group is tried.
            for (int i = groups.Count - 1; i > -1; i--)
            {
                if (GoNextData_1a(dataMap, dataItem, groups[i]))
                {
                    if (i == groups.Count - 1)
                    {
                        return true;
                    }
                    for (int j = i + 1; j < groups.Count; j++)
                    {
                        // Every later group is refilled with start index groups[i].MaxValue + 1,
                        // the first position after group i. Each call therefore runs from there
                        // through the end of group j and re-picks values that avoid all earlier
                        // positions.
                        GoNextData_1b(dataMap, dataItem, groups[j], groups[i].MaxValue + 1);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Steps one group: walks back from the group's last position, raises a position to the
        /// next value not used earlier in the tuple, then refills the positions after it with
        /// GoNextData_1b. For two positions of 0-1, [0,1] resets position 1 to 0, raises position 0
        /// to 1, and the refill gives [1,0]. From [1,0] nothing can move, so it returns false.
        /// </summary>
        private bool GoNextData_1a(List<NumberDuring> dataMap, byte[] dataItem, NumberDuring groupInfo)
        {
            for (int i = groupInfo.MaxValue; i >= groupInfo.MinValue; i--)
            {
                // Values already used by an earlier position are stepped over until a free one is
                // found or the position reaches its maximum.
                while (dataItem[i] < dataMap[i].MaxValue)
                {
                    var number = (byte)(dataItem[i] + 1);
                    if (!HasNumber(number, dataItem, i - 1))
                    {
                        dataItem[i] = number;
                        if (i == groupInfo.MaxValue)
                        {
                            return true;
                        }
                        // The outcome of refilling the later positions becomes this method's
                        // result.
                        return GoNextData_1b(dataMap, dataItem, groupInfo, i + 1);
                    }
                    dataItem[i] = number;
                }
                // No free value is left, so this position resets and the walk moves to the one on
                // its left.
                dataItem[i] = dataMap[i].MinValue;
            }
            return false;
        }

        /// <summary>
        /// Fills positions from index up to the group's last position, each with the smallest
        /// acceptable value starting at its current one. needExec makes the first pass test the
        /// current value itself before any increment. The loop runs only while the position is
        /// below its maximum, and returns false if no value is accepted there.
        /// </summary>
        private bool GoNextData_1b(List<NumberDuring> dataMap, byte[] dataItem, NumberDuring groupInfo, int index)
        {
            var needExec = false;
            byte number;
            while (dataItem[index] < dataMap[index].MaxValue)
            {
                if (needExec)
                {
                    number = (byte)(dataItem[index] + 1);
                }
                else
                {
                    number = dataItem[index];
                    needExec = true;
                }
                if (!HasNumber(number, dataItem, index - 1))
                {
                    dataItem[index] = number;
                    if (index == groupInfo.MaxValue)
                    {
                        return true;
                    }
                    return GoNextData_1b(dataMap, dataItem, groupInfo, index + 1);
                }
                // A rejected value is kept so the next pass tries the one above it.
                dataItem[index] = number;
            }
            return false;
        }

        /// <summary>
        /// Reports whether number occurs in dataItem positions 0 through maxIndex. A negative
        /// maxIndex, as for the first position, means there is nothing to compare, so it returns
        /// false.
        /// </summary>
        private bool HasNumber(byte number, byte[] dataItem, int maxIndex)
        {
            if (maxIndex < 0)
            {
                return false;
            }
            for (int i = 0; i <= maxIndex; i++)
            {
                if (dataItem[i] == number)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region 重复组合 2已经过测试

        /// <summary>
        /// Repeat combination: within each group, values are non-decreasing from left to right, so
        /// equal values may repeat but order is not counted twice. For example, two positions of
        /// 0-2 yield 00, 01, 02, 11, 12, 22.
        /// </summary>
        private void ExecGroup_2(NumberFunction function, DataVariable[] variables, LotteryPlayType playType, BasicDataObject<bool> isRunning
            , taltanor.Models.SecondaryModel secondaryModel, Action<List<List<byte>>, bool, taltanor.Models.SecondaryModel> callBack)
        {
            BackgroundWorker worker = new BackgroundWorker();
            DoWorkEventHandler doWork = (s, ex) =>
            {
                lock (this)
                {
                    bool maxed = false;
                    List<List<byte>> _datas = new List<List<byte>>();
                    var myIndexs = playType.NumberIndexs;
                    var groups = new List<NumberDuring>();
                    if (CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurrentLotteryInfo.NumberGroups.Count == 1)
                    {
                        groups.Add(new NumberDuring((byte)(myIndexs.Count - 1), 0));
                    }
                    else
                    {
                        var count = 0;
                        var preview = 0;
                        foreach (var item in CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurrentLotteryInfo.NumberGroups.Values)
                        {
                            preview = count;
                            foreach (var itm in item)
                            {
                                if (myIndexs.Contains(itm))
                                {
                                    count++;
                                }
                            }
                            if (count != preview)
                            {
                                groups.Add(new NumberDuring((byte)(count - 1), (byte)preview));
                            }
                        }
                    }
                    var dataMap = InitDataMap_2(playType);
                    // All minimums already form a valid start, so InitDataItem_2 ignores groups.
                    var dataItem = InitDataItem_2(dataMap, groups);
                    while (isRunning.Data)
                    {
                        //set numbers to function.
                        for (int i = 0; i < myIndexs.Count; i++)
                        {
                            variables[myIndexs[i]].Data.Value = dataItem[i];
                        }
                        if (function.GetData() == 1)
                        {
                            if (_datas.Count >= 100000)
                            {
                                function.ResetData();
                                maxed = true;
                                callBack.Invoke(_datas, maxed, secondaryModel);
                                return;
                            }
                            _datas.Add(dataItem.ToList());
                        }
                        function.ResetData();
                        //执行算法逻辑，每运行一次判断一次中奖情况
                        if (GoNextData_2(dataMap, dataItem, groups))
                        {
                            continue;
                        }
                        callBack.Invoke(_datas, maxed, secondaryModel);
                        return;
                    }
                }
            };
            worker.DoWork += doWork;
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// 初始化数字维护空间 - 算法2.5.1
        /// </summary>
        /// <param name="playType"></param>
        /// <returns></returns>
        private List<NumberDuring> InitDataMap_2(LotteryPlayType playType)
        {
            List<NumberDuring> map = new List<NumberDuring>(playType.NumberIndexs.Count);
            foreach (var item in playType.NumberIndexs)
            {
                var numberInfo = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurrentLotteryInfo.NumberInfos[item];
                map.Add(new NumberDuring((byte)numberInfo.MaxValue, (byte)numberInfo.MinValue));
            }
            return map;
        }
        /// <summary>
        /// 初始化数字维护空间 - 算法2.5.15
        /// </summary>
        /// <param name="dataMap"></param>
        /// <param name="groups"></param>
        private byte[] InitDataItem_2(List<NumberDuring> dataMap, List<NumberDuring> groups)
        {
            byte[] dataItem = new byte[dataMap.Count];
            for (int i = 0; i < dataItem.Length; i++)
            {
                dataItem[i] = dataMap[i].MinValue;
            }
            return dataItem;
        }
        /// <summary>
        /// 执行继续下一次数据程序 - 算法2.5.3
        /// </summary>
        /// <param name="dataMap"></param>
        /// <param name="dataItem"></param>
        /// <returns></returns>
        private bool GoNextData_2(List<NumberDuring> dataMap, byte[] dataItem, List<NumberDuring> groups)
        {
            if (groups.Count == 1)
            {
                return GoNextData_2a(dataMap, dataItem, groups[0]);
            }
            // The last group that can advance ends the step. Groups to its right were already
            // reset to their minimums by the failed GoNextData_2a calls, which is the same state
            // InitDataItem_2 starts from.
            for (int i = groups.Count - 1; i > -1; i--)
            {
                if (GoNextData_2a(dataMap, dataItem, groups[i]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Walks back from the group's last position: the first position below its maximum is
        /// incremented, and GoNextData_2b raises the positions to its right to keep the group
        /// non-decreasing. From [0,2] with range 0-2, position 1 resets to 0, position 0 becomes 1,
        /// and 2b lifts position 1 to 1, giving [1,1].
        /// </summary>
        private bool GoNextData_2a(List<NumberDuring> dataMap, byte[] dataItem, NumberDuring groupInfo)
        {
            for (int i = groupInfo.MaxValue; i >= groupInfo.MinValue; i--)
            {
                if (dataItem[i] < dataMap[i].MaxValue)
                {
                    dataItem[i]++;
                    if (i == groupInfo.MaxValue)
                    {
                        return true;
                    }
                    return GoNextData_2b(dataMap, dataItem, groupInfo, i + 1);
                }
                // A position at its maximum resets and carries left; if the whole group wraps, the
                // method returns false.
                dataItem[i] = dataMap[i].MinValue;
            }
            return false;
        }

        /// <summary>
        /// Lifts each position to at least its left neighbour's value, moving right until a
        /// position already meets that or the group's last position is set.
        /// </summary>
        private bool GoNextData_2b(List<NumberDuring> dataMap, byte[] dataItem, NumberDuring groupInfo, int index)
        {
            // A group's first position has no left neighbour inside the group, so it is passed
            // over rather than compared with the previous group.
            if (index == groupInfo.MinValue)
            {
                if (index < groupInfo.MaxValue)
                {
                    return GoNextData_2b(dataMap, dataItem, groupInfo, index + 1);
                }
                return true;
            }
            if (dataItem[index] < dataItem[index - 1])
            {
                dataItem[index] = dataItem[index - 1];
                if (index == groupInfo.MaxValue)
                {
                    return true;
                }
                return GoNextData_2b(dataMap, dataItem, groupInfo, index + 1);
            }
            // This position already holds a value not below its neighbour, so later positions are
            // left as they are.
            return true;
        }

        #endregion
        #region 不重复组合 3 未测试

        /// <summary>
        /// Distinct combination: within each group, values strictly increase from left to right, so
        /// each set of distinct values appears once. For example, three positions of 0-3 yield 012,
        /// 013, 023, 123.
        /// </summary>
        private void ExecGroup_3(NumberFunction function, DataVariable[] variables, LotteryPlayType playType, BasicDataObject<bool> isRunning
            , taltanor.Models.SecondaryModel secondaryModel, Action<List<List<byte>>, bool, taltanor.Models.SecondaryModel> callBack)
        {
            BackgroundWorker worker = new BackgroundWorker();
            DoWorkEventHandler doWork = (s, ex) =>
            {
                lock (this)
                {
                    bool maxed = false;
                    List<List<byte>> _datas = new List<List<byte>>();
                    var myIndexs = playType.NumberIndexs;
                    var groups = new List<NumberDuring>();
                    if (CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurrentLotteryInfo.NumberGroups.Count == 1)
                    {
                        groups.Add(new NumberDuring((byte)(myIndexs.Count - 1), 0));
                    }
                    else
                    {
                        var count = 0;
                        var preview = 0;
                        foreach (var item in CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurrentLotteryInfo.NumberGroups.Values)
                        {
                            preview = count;
                            foreach (var itm in item)
                            {
                                if (myIndexs.Contains(itm))
                                {
                                    count++;
                                }
                            }
                            if (count != preview)
                            {
                                groups.Add(new NumberDuring((byte)(count - 1), (byte)preview));
                            }
                        }
                    }
                    var dataMap = InitDataMap_3(playType);
                    // The start tuple must already be strictly increasing, so InitDataItem_3
                    // builds it through GoNextData_3b.
                    var dataItem = InitDataItem_3(dataMap, groups);
                    while (isRunning.Data)
                    {
                        //set numbers to function.
                        for (int i = 0; i < myIndexs.Count; i++)
                        {
                            variables[myIndexs[i]].Data.Value = dataItem[i];
                        }
                        if (function.GetData() == 1)
                        {
                            if (_datas.Count >= 100000)
                            {
                                function.ResetData();
                                maxed = true;
                                callBack.Invoke(_datas, maxed, secondaryModel);
                                return;
                            }
                            _datas.Add(dataItem.ToList());
                        }
                        function.ResetData();
                        //执行算法逻辑，每运行一次判断一次中奖情况
                        if (GoNextData_3(dataMap, dataItem, groups))
                        {
                            continue;
                        }
                        callBack.Invoke(_datas, maxed, secondaryModel);
                        return;
                    }
                }
            };
            worker.DoWork += doWork;
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// 初始化数字维护空间 - 算法2.5.1
        /// </summary>
        /// <param name="playType"></param>
        /// <returns></returns>
        private List<NumberDuring> InitDataMap_3(LotteryPlayType playType)
        {
            List<NumberDuring> map = new List<NumberDuring>(playType.NumberIndexs.Count);
            foreach (var item in playType.NumberIndexs)
            {
                var numberInfo = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurrentLotteryInfo.NumberInfos[item];
                map.Add(new NumberDuring((byte)numberInfo.MaxValue, (byte)numberInfo.MinValue));
            }
            return map;
        }
        /// <summary>
        /// 初始化数字维护空间 - 算法2.5.15
        /// </summary>
        /// <param name="dataMap"></param>
        /// <param name="groups"></param>
        private byte[] InitDataItem_3(List<NumberDuring> dataMap, List<NumberDuring> groups)
        {
            byte[] dataItem = new byte[dataMap.Count];
            for (int i = 0; i < dataItem.Length; i++)
            {
                dataItem[i] = dataMap[i].MinValue;
            }
            // Each group is filled from its first position so that each later position becomes one
            // above its neighbour; three positions of 0-4 start as [0,1,2].
            for (int i = 0; i < groups.Count; i++)
            {
                GoNextData_3b(dataMap, dataItem, groups[i], groups[i].MinValue);
            }
            return dataItem;
        }
        /// <summary>
        /// 执行继续下一次数据程序 - 算法2.5.3
        /// </summary>
        /// <param name="dataMap"></param>
        /// <param name="dataItem"></param>
        /// <returns></returns>
        private bool GoNextData_3(List<NumberDuring> dataMap, byte[] dataItem, List<NumberDuring> groups)
        {
            // Advances to the next strictly increasing tuple, returning false when no group can
            // move.
            if (groups.Count == 1)
            {
                return GoNextData_3a(dataMap, dataItem, groups[0]);
            }
            // Groups are tried from the last one back; a group that cannot move has had its
            // positions reset to their minimums by GoNextData_3a.
            for (int i = groups.Count - 1; i > -1; i--)
            {
                if (GoNextData_3a(dataMap, dataItem, groups[i]))
                {
                    if (i == groups.Count - 1)
                    {
                        return true;
                    }
                    // When an earlier group advances, each later group is run through 3b again
                    // from its own first position, as InitDataItem_3 fills it.
                    for (int j = i + 1; j < groups.Count; j++)
                    {
                        GoNextData_3b(dataMap, dataItem, groups[j], groups[j].MinValue);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Walks back from the group's last position, increments the first one below its maximum,
        /// and rebuilds the positions after it. From [0,2,3] in 0-3, position 2 resets and position
        /// 1 rises to 3. The refill would need 4 and fails, so position 1 is retried and resets,
        /// then position 0 rises to 1, giving [1,2,3].
        /// </summary>
        private bool GoNextData_3a(List<NumberDuring> dataMap, byte[] dataItem, NumberDuring groupInfo)
        {
            for (int i = groupInfo.MaxValue; i >= groupInfo.MinValue; i--)
            {
                if (dataItem[i] < dataMap[i].MaxValue)
                {
                    dataItem[i]++;
                    if (i == groupInfo.MaxValue)
                    {
                        return true;
                    }
                    if (GoNextData_3b(dataMap, dataItem, groupInfo, i + 1)) { return true; }
                    // The positions after it ran past their maximum, so this one moves up again.
                    i++;
                    // The loop's i-- cancels the i++ above, so the same position is tried again
                    // with its next value.
                    continue;
                }
                // A position at its maximum resets to its minimum and the walk moves left; a full
                // wrap of the group returns false.
                dataItem[i] = dataMap[i].MinValue;
            }
            return false;
        }

        /// <summary>
        /// Makes each position from index onward exceed its left neighbour by setting it to
        /// neighbour + 1 when it does not already. It stops early with true once a position already
        /// exceeds its neighbour.
        /// </summary>
        private bool GoNextData_3b(List<NumberDuring> dataMap, byte[] dataItem, NumberDuring groupInfo, int index)
        {
            if (index == groupInfo.MinValue)
            {
                if (index < groupInfo.MaxValue)
                {
                    return GoNextData_3b(dataMap, dataItem, groupInfo, index + 1);
                }
                return true;
            }
            if (dataItem[index] <= dataItem[index - 1])
            {
                dataItem[index] = (byte)(dataItem[index - 1] + 1);
                if (dataItem[index] > dataMap[index].MaxValue)
                {
                    // The needed value is past this position's maximum, so the position is reset
                    // to its minimum and failure is reported to the caller.
                    dataItem[index] = dataMap[index].MinValue;
                    return false;
                }
                if (index == groupInfo.MaxValue)
                {
                    return true;
                }
                return GoNextData_3b(dataMap, dataItem, groupInfo, index + 1);
            }
            return true;
        }

        #endregion
    }
}

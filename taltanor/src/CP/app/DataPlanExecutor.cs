/*
 * Replays a plan over historical draws in cycles. Each cycle predicts from the draw just before it
 * and checks up to the cycle length of draws, ending at the first hit or at the last step.
 * ExecutePlan produces the per-cycle results, and GetTerm supplies term numbers that fall past the
 * end of the data. GetContinuationProperties then folds those results into streak counts.
 */
using System;
using System.Collections.Generic;
using myDataTypeDefi;

namespace taltanor.CP.app
{
    /// <summary>
    /// 计划追号的运算规则：在开奖数据上逐周期运行计划并统计连对连错（DataPlanSubPage 及参数统计窗口使用）
    /// </summary>
    public static class DataPlanExecutor
    {
        /// <summary>
        /// 在开奖数据上运行计划：每个周期用周期开始前一期的数据生成预测，之后至多 PlanCycle 期逐期核对，
        /// 中了即结束本周期，周期满仍未中为挂，下一周期从下一期开始。最后一条总是未开（Result = -1）的当前预测。
        /// </summary>
        /// <param name="planDataCount">核对的开奖期数（取最近的若干期）</param>
        /// <param name="fixStartTerm">为 true 时从公式记下的起始期（LatestStartTerm）开始运行，使新数据到来后各周期位置不变，并把本次的起始期记回公式</param>
        /// <param name="dmsmCount">预测的码数，0 表示用公式的 DMSMCount</param>
        /// <param name="planCycle">计划周期，0 表示用公式的 PlanCycle</param>
        public static List<DMSMResult> ExecutePlan(IDataPlan plan, PlanParameter parameter, List<LotteryData> dataSource, int planDataCount, bool fixStartTerm, int dmsmCount, int planCycle)
        {
            // The original object is kept so that LatestStartTerm is written back to the caller's
            // parameter, even when the count override below works on a DeepClone copy.
            PlanParameter original = parameter;
            if (dmsmCount > 0 && dmsmCount != parameter.DMSMCount)
            {
                parameter = parameter.DeepClone();
                parameter.DMSMCount = dmsmCount;
            }
            // A planCycle of 0 or below falls back to the parameter's own PlanCycle.
            int cycle = planCycle > 0 ? planCycle : parameter.PlanCycle;
            List<DMSMResult> results = new List<DMSMResult>();

            // 第一个周期核对的数据下标，预测用它前一期的数据，所以至少为 1
            int first = Math.Max(1, dataSource.Count - planDataCount);
            // Example: with 10 draws and planDataCount 5, first = max(1, 5) = 5. With
            // planDataCount 20, first is clamped to 1.
            int index = first;
            if (fixStartTerm)
            {
                int startIndex = dataSource.FindIndex(x => x.Term == parameter.LatestStartTerm);
                // The stored start term is used only if it is found at an index from 1 to first.
                // Otherwise, including when FindIndex returns -1, the run starts at first.
                if (startIndex >= 1 && startIndex <= first)
                {
                    index = startIndex;
                }
            }

            while (index < dataSource.Count)
            {
                DMSMResult result = new DMSMResult();
                // Predicts from the draw before index, so no cycle is ever checked against the
                // draw it was predicted from.
                result.Data = plan.GetDMSM(dataSource[index - 1], parameter);
                result.StartTerm = dataSource[index].Term;
                // EndTerm is the planned end of the cycle and can lie beyond the last draw.
                result.EndTerm = GetTerm(dataSource, index + cycle - 1);
                for (int i = 0; i < cycle && index + i < dataSource.Count; i++)
                {
                    ObjectResult check = plan.CheckDMSMCorrection(dataSource[index + i], result.Data);
                    // A nonzero result counts as a hit (compare DMSM_Outcome.Hit and NoHit). The
                    // last step also records a miss. Result is set only in these two cases, so a
                    // cycle whose data runs out early keeps the Result that the -1 test below
                    // looks for.
                    if (check.Result != 0 || i == cycle - 1)
                    {
                        result.Result = check.Result;
                        result.ActualEndTerm = dataSource[index + i].Term;
                        result.ActualEndTermIndex = i;
                        result.ActualEndData = check.Data as string;
                        break;
                    }
                }
                // 数据在周期中途用完，这一周期就是当前预测
                if (result.Result == -1)
                {
                    results.Add(result);
                    break;
                }
                // 起始期早于要显示的区间的周期只用来对齐，不返回
                if (index >= first || result.ActualEndTermIndex.Value + index + 1 > first)
                {
                    // Example: with first 5, a cycle starting at 3 with length 3 that misses
                    // covers 3..5; since 3 + 2 + 1 = 6 > 5, it is kept. A hit at 3 gives 3 + 0 + 1
                    // = 4, so that cycle is dropped.
                    results.Add(result);
                }
                // Moves to the draw after the one where the cycle ended. For example, a hit at
                // step 1 from index 5 moves to 7, and a full miss of 3 steps from 7 moves to 10.
                index += result.ActualEndTermIndex.Value + 1;
            }
            // This block is reached only when the loop ran off the end, because an early break
            // leaves index below Count. Empty data returns no results.
            if (index >= dataSource.Count && dataSource.Count > 0)
            {
                DMSMResult next = new DMSMResult();
                next.Data = plan.GetDMSM(dataSource[dataSource.Count - 1], parameter);
                next.StartTerm = GetTerm(dataSource, dataSource.Count);
                // For example, with 10 draws and cycle 3, StartTerm is the term one after the last
                // draw and EndTerm is the term three after it.
                next.EndTerm = GetTerm(dataSource, dataSource.Count + cycle - 1);
                results.Add(next);
            }
            if (fixStartTerm && results.Count > 0)
            {
                // When only the future prediction exists, the stored start term is a term that has
                // not been drawn yet.
                original.LatestStartTerm = results[0].StartTerm;
            }
            return results;
        }

        /// <summary>
        /// 下标处的期号，超出数据时按彩种的期号规则往后推
        /// </summary>
        private static int GetTerm(List<LotteryData> dataSource, int index)
        {
            if (index < dataSource.Count)
            {
                return dataSource[index].Term;
            }
            // The offset counts past the last draw: an index equal to Count asks for the next term
            // (offset 1), and Count + 2 asks for offset 3.
            return Convert.ToInt32(CoreApp.Current.CurrentLotteryInfo.GetNextDataTerm(dataSource[dataSource.Count - 1].Term.ToString(), index - dataSource.Count + 1));
        }

        /// <summary>
        /// 连对连错：Data 为 int[]{最大连对, 当前连对, 最大连错, 当前连错}，按周期计，未开的预测不计。
        /// 各周期在运行计划时已按 cycle 结算，这里不再用它。
        /// </summary>
        public static ObjectResult GetContinuationProperties(List<DMSMResult> results, int cycle)
        {
            int maxRight = 0, curRight = 0, maxError = 0, curError = 0;
            foreach (DMSMResult item in results)
            {
                if (item.Result == -1)
                {
                    continue;
                }
                // Any positive Result counts as a hit, and anything else except -1 counts as a
                // miss. Example: Results 5, 0, 0, 7, -1 give {1, 1, 2, 0}.
                if (item.Result > 0)
                {
                    curRight++;
                    curError = 0;
                    maxRight = Math.Max(maxRight, curRight);
                }
                else
                {
                    curError++;
                    curRight = 0;
                    maxError = Math.Max(maxError, curError);
                }
            }
            // The result code is always 1, and the four counts are in Data.
            return new ObjectResult(1, new int[] { maxRight, curRight, maxError, curError });
        }

    }
}

/*
 * Static helpers for the analysis page that turn lottery terms into per-term norm values, display
 * text, omission runs and value counts. GetNormValues returns values in the same order as the
 * input terms, and GetYiLouData and CountValues take such value sequences, with the newest term
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using taltanor.DataEngine;

namespace taltanor.CP.app
{
    /// <summary>
    /// 分析页的计数规则：遗漏序列、出现次数；数据一律按最新一期在前排列
    /// </summary>
    public static class LotteryAnalysis
    {
        /// <summary>
        /// 计算指标在各期的值，顺序与数据相同
        /// </summary>
        public static List<float> GetNormValues(CoreNormManager normManager, LotteryDataNorm norm, List<LotteryData> data)
        {
            // The norm's actual expression and a fresh set of basic variables are evaluated by one
            // NumberFunctionHelper over the Data of every term.
            return new NumberFunctionHelper(normManager.GetActualExpression(norm), normManager.NewBasicNormVariables(), data.Select(x => x.Data).ToList(), null).GetData();
        }

        /// <summary>
        /// 指标值的显示文字，指标有映射时取映射
        /// </summary>
        public static string GetValueText(LotteryDataNorm norm, float value)
        {
            // A null Map or a missing key falls back to the number's ToString, which uses the
            // current culture.
            if (norm.Map != null && norm.Map.ContainsKey(value))
                return norm.Map[value];
            return value.ToString();
        }

        /// <summary>
        /// 每个值的遗漏序列，与指标遗漏页的规则相同：每个值从[0]开始，命中时追加新的0，未命中时最后一项加1。
        /// 第0项为当前遗漏，其后为更早的各次遗漏，最后一项是最早一次出现之前（或从未出现时整段）的期数
        /// </summary>
        /// <param name="valuesNewestFirst">各期的值，最新一期在前</param>
        /// <param name="keys">要统计的值</param>
        public static Dictionary<int, List<int>> GetYiLouData(IEnumerable<float> valuesNewestFirst, IEnumerable<int> keys)
        {
            // Distinct keeps ToDictionary from throwing on a repeated key, and each list starts as
            // [0]. Trace for key 3 over 3,5,5: the hit gives [0,0], then two misses give [0,2].
            // With no values every list stays [0].
            Dictionary<int, List<int>> result = keys.Distinct().ToDictionary(x => x, x => new List<int> { 0 });
            foreach (float value in valuesNewestFirst)
            {
                foreach (var item in result)
                {
                    // The comparison is an exact float-to-int match, so fractional values never
                    // match a key.
                    if (value == item.Key)
                        item.Value.Add(0);
                    else
                        item.Value[item.Value.Count - 1]++;
                }
            }
            return result;
        }

        /// <summary>
        /// 各值出现的次数；minValue到maxValue的整数（相差不超过1000时）即使没有出现也列出，计为0；
        /// 无法计算的值（NaN）不计
        /// </summary>
        public static SortedDictionary<float, int> CountValues(IEnumerable<float> values, float minValue, float maxValue)
        {
            SortedDictionary<float, int> result = new SortedDictionary<float, int>();
            // The range is pre-filled with zero counts only when it spans at most 1000; for
            // example, min 0.5 and max 3 give keys 1, 2 and 3. If min exceeds max, the loop adds
            // nothing.
            if (maxValue - minValue <= 1000)
            {
                for (int i = (int)Math.Ceiling(minValue); i <= maxValue; i++)
                {
                    result.Add(i, 0);
                }
            }
            foreach (float value in values)
            {
                if (float.IsNaN(value))
                    continue;
                int count;
                // TryGetValue leaves count at 0 for a value not yet present, so the first
                // occurrence stores 1.
                result.TryGetValue(value, out count);
                result[value] = count + 1;
            }
            return result;
        }
    }
}

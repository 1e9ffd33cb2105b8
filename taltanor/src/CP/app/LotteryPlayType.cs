/*
 * Describes a play type as a name, the positions of the numbers it uses within each draw and a
 * flag; two static helpers compare play types by value.
 */
using System;
using System.Collections.Generic;
using myDataTypeDefi;

namespace taltanor.CP.app
{
    /// <summary>
    /// 彩种玩法
    /// </summary>
    public class LotteryPlayType
    {
        /// <summary>
        /// 获取玩法名称
        /// </summary>
        public string TypeName { get; private set; }

        /// <summary>
        /// 获取当前玩法中包含的号码相对于每期数据起始位置的偏移位置集合
        /// </summary>
        public List<int> NumberIndexs { get; private set; }

        /// <summary>
        /// 获取当前玩法是否要求顺序
        /// </summary>
        public bool BeCombination { get; private set; }

        /// <summary>
        /// 根据指定的两种玩法判断是否完全相同
        /// </summary>
        /// <param name="p1">玩法类型一</param>
        /// <param name="p2">玩法类型二</param>
        /// <returns>如果两种玩法完全相同则返回True，否则返回False</returns>
        public static bool IsSame(LotteryPlayType p1, LotteryPlayType p2)
        {
            // Two play types match only when name, flag and the position list all agree, in the
            // same order, so positions [0, 1] and [1, 0] differ.
            if (p1.TypeName != p2.TypeName || p1.BeCombination != p2.BeCombination || p1.NumberIndexs.Count != p2.NumberIndexs.Count)
            {
                return false;
            }
            for (int i = 0; i < p1.NumberIndexs.Count; i++)
            {
                if (p1.NumberIndexs[i] != p2.NumberIndexs[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 根据指定的两种玩法判断是否组成的号码一直
        /// </summary>
        /// <param name="p1">玩法类型一</param>
        /// <param name="p2">玩法类型二</param>
        /// <returns>如果两种玩法组成的号码一直则返回True，否则返回False</returns>
        public static bool IsNumberIndexsSame(LotteryPlayType p1, LotteryPlayType p2)
        {
            // Ignores the name and flag and compares only the positions, again in order.
            if (p1.NumberIndexs.Count != p2.NumberIndexs.Count)
            {
                return false;
            }
            for (int i = 0; i < p1.NumberIndexs.Count; i++)
            {
                if (p1.NumberIndexs[i] != p2.NumberIndexs[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 初始化彩种玩法类型的新实例
        /// </summary>
        /// <param name="typeName">玩法名称</param>
        /// <param name="numberIndexs">组成玩法的号码在每期数据列表中的位置集合</param>
        public LotteryPlayType(string typeName, IEnumerable<int> numberIndexs, bool beCombination=false)
        {
            TypeName = typeName;
            // The positions are copied into a new list, so later changes to the caller's
            // collection do not affect this play type.
            NumberIndexs = new List<int>(numberIndexs);
            BeCombination = beCombination;
        }

        /// <summary>
        /// 获取当前玩法的字符串表现形式
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return TypeName;
        }
    }
}

/*
 * Describes one lottery: its identity, the numbers drawn each term, the width each number is
 * printed with, grouping data and the rules for working out later term strings. All values are set
 * once by the constructor. GetNextDataTerm turns a term string and a step into the term that many
 * draws later, using TermClycle and TermFormat to decide whether the term is a plain integer or a
 * prefix plus a counter that restarts each cycle.
 */
using System;
using System.Collections.Generic;
using myDataTypeDefi;
using taltanor.Util;

namespace taltanor.CP.app
{
    /// <summary>
    /// 彩种信息
    /// </summary>
    public class LotteryInfo : NotifyPropertyChangedBase
    {
        /// <summary>
        /// 获取彩种ID
        /// </summary>
        public string ID { get; private set; }

        /// <summary>
        /// 获取彩种名称
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 获取彩种中的开奖号码信息
        /// </summary>
        public List<LotteryNumberInfo> NumberInfos { get; private set; }

        /// <summary>
        /// 获取期数字符串的最小长度
        /// </summary>
        public int MinTermStringCount { get; private set; }

        /// <summary>
        /// 获取最大期号周期
        /// </summary>
        public int TermClycle { get; private set; }

        /// <summary>
        /// 获取号码的长度
        /// </summary>
        public int NumberStringLen { get; private set; }

        /// <summary>
        /// 获取用于扩展的附属属性数据
        /// </summary>
        public List<object> ExtendProperties { get; private set; }

        /// <summary>
        /// 获取号码分组信息
        /// </summary>
        public Dictionary<string, List<int>> NumberGroups { get; private set; }

        /// <summary>
        /// 获取期号格式
        /// </summary>
        public int TermFormat { get; private set; }

        /// <summary>
        /// 获取彩种数据排列方式
        /// </summary>
        public LotteryArrangement Arrangement { get; private set; }
        
        /// <summary>
        /// 初始化彩种信息类的新实例
        /// </summary>
        /// <param name="id">彩种ID</param>
        /// <param name="name">彩种名称</param>
        /// <param name="numberInfos">彩种中的开奖号码信息集合</param>
        /// <param name="numberGroups">号码分组信息</param>
        /// <param name="arrangement">彩种数据排列方式</param>
        /// <param name="minTermStringCount">期数字符串的最小长度</param>
        /// <param name="numberStringLen">号码的长度</param>
        /// <param name="termClycle">最大期号周期</param>
        /// <param name="termFormat">期号格式</param>
        /// <param name="extendProperties">用于扩展的附属属性数据</param>
        public LotteryInfo(string id, string name, List<LotteryNumberInfo> numberInfos, Dictionary<string, List<int>> numberGroups, LotteryArrangement arrangement, int minTermStringCount,int numberStringLen, int termClycle = int.MaxValue, int termFormat = 0, params object[] extendProperties)
        {
            // The lists and dictionary passed in are stored as given, not copied, so the caller
            // still shares them.
            ID = id;
            Name = name;
            NumberInfos = numberInfos;
            NumberGroups = numberGroups;
            Arrangement = arrangement;
            MinTermStringCount = minTermStringCount;
            TermClycle = termClycle;
            NumberStringLen = numberStringLen;
            TermFormat = termFormat;

            // A null extendProperties, as when null is passed explicitly, becomes an empty list;
            // otherwise the params array is copied into a new list.
            if (extendProperties == null)
            {
                ExtendProperties = new List<object>();
            }
            else
            {
                ExtendProperties = new List<object>(extendProperties);
            }
        }

        /// <summary>
        /// 获取当前彩种对象的字符串表示形式
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Any failure, such as a term shorter than its expected layout or text that is not digits,
        /// is logged and returns an empty string instead of throwing.
        /// </summary>
        public virtual string GetNextDataTerm(string currentTerm, int count)
        {
            try
            {
                // With TermClycle left at int.MaxValue, and for any TermFormat other than 0 or 1,
                // the term is a plain integer and the step is added to it, so "1000" plus 2 gives
                // "1002".
                if (TermClycle != int.MaxValue)
                {
                    if (TermFormat == 0)
                    {
                        int termLen = currentTerm.Length;
                        int termNumber = Convert.ToInt32(currentTerm.Substring(termLen - MinTermStringCount)) + count;

                        if (termNumber <= TermClycle)
                        {
                            // The last MinTermStringCount characters are the number within the
                            // cycle and the rest is kept. For example, "240101045" plus 1 gives
                            // "240101046".
                            return currentTerm.Substring(0, termLen - MinTermStringCount) + termNumber.ToString().PadLeft(MinTermStringCount, '0');
                        }
                        else
                            return TermClycle.ToString();
                    }else if (TermFormat == 1)
                    {
                        int termLen = currentTerm.Length;
                        // Format 1 reads the term as two leading characters, a three-digit day
                        // counter in characters 2 to 4, and a counter from character 5 to the end.
                        int termNumber = Convert.ToInt32(currentTerm.Substring(5)) + count;

                        if (termNumber <= TermClycle)
                        {
                            return currentTerm.Substring(0, 5) + termNumber.ToString().PadLeft(termLen - 5, '0');
                        }
                        else
                        {
                            // When the counter passes TermClycle the day counter advances and the
                            // counter wraps, with a remainder of 0 mapped to TermClycle. With
                            // TermClycle 120, "24015120" plus 1 gives counter 121, day 15 + 120 /
                            // 120 = 16 and counter 121 % 120 = 1, so "24016001".
                            int daynum = Convert.ToInt32(currentTerm.Substring(2, 3)) + (termNumber - 1) / TermClycle;
                            int subnum = termNumber % TermClycle; if (subnum == 0) subnum = TermClycle;
                            return currentTerm.Substring(0, 2) + daynum.ToString("D3") + subnum.ToString().PadLeft(termLen - 5, '0');
                        }
                    }
                }

                return (Convert.ToInt32(currentTerm) + count).ToString();
            }
            catch(Exception ex)
            {
                LogHelper.WriteLog("期号出错",ex);
                return "";
            }
        }
    }
}

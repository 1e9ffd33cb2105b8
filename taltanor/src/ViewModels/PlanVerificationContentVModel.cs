/*
 * Backtests a typed-in plan of numbers against the most recent draws. RefushData takes the last
 * VerifyCount draws, and Verify walks them in cycles of up to ClycleCount periods using
 * ParseNumbers, IsHit and GetBonus. Each cycle becomes a display row with its term range, draw,
 * result and profit. The rows go into CachePlanDatas, with the last row as PlanData. PlanText
 * later formats the newest rows, so its text reflects only the latest RefushData call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using taltanor.CP.app;
using taltanor.Models;

namespace taltanor.ViewModels
{
    /// <summary>
    /// 计划验证内容：按玩法核对计划号码在最近各期的中奖情况、盈亏，并生成群发文本
    /// </summary>
    public class PlanVerificationContentVModel : PlanDetailsVModel
    {
        #region 属性
        private string planName;//玩法名称
        /// <summary>
        /// The value is 1-based: IsHit and GetBonus skip Position-1 numbers of each draw.
        /// </summary>
        private int position = 1;//起始位置（从1开始）
        private int clycleCount = 3;//计划周期
        private int verifyCount = 100;//验证期数
        private List<QunInfo> qunList;//群发列表
        private RelayCommand computeCommand;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="planName">玩法名称，如 定位胆、三星直选、二名单式</param>
        public PlanVerificationContentVModel(string planName)
        {
            this.planName = planName;
        }
        #endregion

        #region 公共属性
        /// <summary>
        /// 玩法名称
        /// </summary>
        public string PlanName
        {
            get { return planName; }
        }

        /// <summary>
        /// 起始位置
        /// </summary>
        public int Position
        {
            get { return position; }
            set
            {
                position = value;
                OnPropertyChanged("Position");
            }
        }

        /// <summary>
        /// 计划周期：一组号码最多跟投的期数
        /// </summary>
        public int ClycleCount
        {
            get { return clycleCount; }
            set
            {
                // Values below 1 become 1. With 0, Verify's inner loop would test nothing and i
                // would never advance.
                clycleCount = Math.Max(1, value);
                OnPropertyChanged("ClycleCount");
            }
        }

        /// <summary>
        /// 验证期数
        /// </summary>
        public int VerifyCount
        {
            get { return verifyCount; }
            set
            {
                verifyCount = value;
                OnPropertyChanged("VerifyCount");
            }
        }

        /// <summary>
        /// 群发列表
        /// </summary>
        public List<QunInfo> QunList
        {
            get { return qunList; }
            set
            {
                qunList = value;
                OnPropertyChanged("QunList");
            }
        }
        #endregion

        #region 群发列表
        /// <summary>
        /// 更新群发列表
        /// </summary>
        public void UpdateQunlist(List<QunInfo> list)
        {
            QunList = list;
        }
        #endregion

        #region 验证
        /// <summary>
        /// 验证命令
        /// </summary>
        public RelayCommand ComputeCommand
        {
            get
            {
                // The command is created on first read and reused after that.
                return computeCommand
                    ?? (computeCommand = new RelayCommand(RefushData));
            }
            set
            {
                computeCommand = value;
            }
        }

        /// <summary>
        /// 按当前数据源重新验证
        /// </summary>
        public void RefushData()
        {
            List<LotteryData> dataSource = CoreApp.Current.CurrentClient.DataManager.DataSource;
            // With no draws or no plan, the results are cleared, so PlanText and the bindings see
            // nothing stale.
            if (dataSource == null || string.IsNullOrWhiteSpace(NumStr))
            {
                CachePlanDatas = new List<PlanVerificationModel>();
                PlanData = null;
                return;
            }
            // For example, 250 draws and VerifyCount 100 give first 150; with only 60 draws, first
            // is 0 and every draw is used.
            int first = Math.Max(0, dataSource.Count - VerifyCount);
            // Each draw becomes an array of its number values. Verify's start indexes are relative
            // to this slice, which is why first is added back below.
            var rows = Verify(dataSource.Skip(first).Select(x => x.Data.Select(v => (int)v.Value).ToArray()).ToList());
            var planQunFa = CoreApp.Current.CurrentClient.PlanQunFaFormatManager;
            var list = new List<PlanVerificationModel>();
            foreach (var row in rows)
            {
                // row: 开始下标, 已投期数, 是否中奖, 盈亏
                int start = first + row.Item1;
                // For example, with first 150 and a row (4, 3, …), start is 154 and end is 156,
                // the draw where the cycle stopped.
                int end = start + row.Item2 - 1;
                var model = new PlanVerificationModel() { Profit = row.Item4 };
                if (row.Item3)
                {
                    // A hit shows how many periods it took, for example the right nickname
                    // followed by "(2)".
                    model.Result = planQunFa.RightNick + "(" + row.Item2 + ")";
                }
                else if (row.Item2 == ClycleCount)
                {
                    model.Result = planQunFa.ErrorNick;
                }
                else
                {
                    // 周期未满：计划在下一期继续
                    model.Result = planQunFa.WaitNick;
                    // Setting end past the last index makes the end term the next term after the
                    // latest draw and leaves the draw text empty.
                    end = dataSource.Count;
                }
                string endTerm = end < dataSource.Count ? dataSource[end].Term.ToString() : CoreApp.Current.CurrentLotteryInfo.GetNextDataTerm(dataSource[dataSource.Count - 1].Term.ToString(), 1);
                // start equals Count when the pending row has zero periods (the data ended on a
                // cycle boundary), so the row shows only the next term.
                string startTerm = start < dataSource.Count ? dataSource[start].Term.ToString() : endTerm;
                model.TermString = startTerm == endTerm ? startTerm + "期" : startTerm + "-" + endTerm + "期";
                model.DrawData = end < dataSource.Count ? dataSource[end].DataString : "";
                list.Add(model);
            }
            CachePlanDatas = list;
            // Verify always ends with a pending, unhit row, so PlanData is the plan still in
            // progress.
            PlanData = list.LastOrDefault();
        }

        /// <summary>
        /// 逐期核对：一组号码从某期开始跟投，中奖或投满周期后从下一期重新开始；
        /// 数据用完时，最后一行为进行中的计划（已投期数小于周期，未中）
        /// </summary>
        /// <param name="draws">各期开奖号码，按期号先后</param>
        /// <returns>每行：开始下标, 已投期数, 是否中奖, 盈亏</returns>
        private List<Tuple<int, int, bool, double>> Verify(List<int[]> draws)
        {
            var plan = ParseNumbers();
            var rows = new List<Tuple<int, int, bool, double>>();
            // 每期投入：注数 × 2元
            double cost = plan.Count * 2;
            int i = 0;
            // Using <= means that when the data ends exactly at a cycle boundary, a zero-period
            // pending row is still added. The loop exits only through the break below.
            while (i <= draws.Count)
            {
                int j = 0;
                bool hit = false;
                // The inner loop stops at a hit, after ClycleCount periods, or when the draws run
                // out.
                while (j < ClycleCount && i + j < draws.Count)
                {
                    hit = IsHit(plan, draws[i + j]);
                    j++;
                    if (hit)
                    {
                        break;
                    }
                }
                // Only one winning bet's bonus is counted. For example, 5 bets hit in the 2nd
                // period with bonus B give B - 10 × 2.
                rows.Add(new Tuple<int, int, bool, double>(i, j, hit, (hit ? GetBonus(draws[i + j - 1]) : 0) - cost * j));
                // A miss that is shorter than a full cycle means the data ran out, so this row is
                // the pending plan.
                if (!hit && j < ClycleCount)
                {
                    break;
                }
                // The next cycle starts with the draw right after this one.
                i += j;
            }
            return rows;
        }

        /// <summary>
        /// 中奖一期的单注奖金（CoreApp.Bonus）：三星组选按开出的号码取三星组三或三星组六，
        /// 不定位胆按核对的位数取二星至五星不定位，其余按玩法名称
        /// </summary>
        private double GetBonus(int[] draw)
        {
            string name = planName;
            if (planName == "三星组选")
            {
                // 两个号码相同为组三，各不相同为组六；豹子不在奖金表中
                name = new[] { planName, "三星组三", "三星组六" }[draw.Skip(Position - 1).Take(3).Distinct().Count() - 1];
            }
            else if (planName == "不定位胆" && draw.Length <= 5)
            {
                // The digit is chosen by the number of values in the whole draw; for example, a
                // 5-number draw gives 五星不定位. Draws longer than 5 keep the play name.
                name = "一二三四五"[draw.Length - 1] + "星不定位";
            }
            double bonus;
            // When the name is missing, bonus stays 0, so a hit records only the cost.
            CoreApp.Current.Bonus.TryGetValue(name, out bonus);
            return bonus;
        }

        /// <summary>
        /// 玩法的号码个数：定位胆、不定位胆为1，其余取名称首字（二、三、四、五）
        /// </summary>
        private int NumberCount
        {
            get
            {
                // For example, 三星直选 gives 2 + 1 = 3, and 定位胆 gives -1 + 1 = 0, which becomes 1.
                int count = "一二三四五".IndexOf(planName[0]) + 1;
                return count > 0 ? count : 1;
            }
        }

        /// <summary>
        /// 解析计划号码：逗号、分号或换行分开各注；一注内以空格分开，无空格时每个字符一个号码（号码到两位数的彩种，如 PK10、11选5，每两个字符一个号码）
        /// </summary>
        private List<int[]> ParseNumbers()
        {
            var list = new List<int[]>();
            // Bets are split on ASCII or full-width commas and semicolons and on line breaks.
            foreach (string item in (NumStr ?? "").Split(new char[] { ',', '，', ';', '；', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = item.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // Width is 2 when any position's maximum exceeds 9.
                int width = CoreApp.Current.CurrentLotteryInfo.NumberInfos.Max(x => x.MaxValue) > 9 ? 2 : 1;
                if (parts.Length == 1 && parts[0].Length > width)
                {
                    // For example, at width 2, "0510" becomes "05" and "10". A leftover odd
                    // character is dropped.
                    parts = Enumerable.Range(0, parts[0].Length / width).Select(i => parts[0].Substring(i * width, width)).ToArray();
                }
                int[] numbers;
                try
                {
                    numbers = parts.Select(x => Convert.ToInt32(x)).ToArray();
                }
                catch (FormatException)
                {
                    // A bet that is not numeric is skipped.
                    continue;
                }
                if (NumberCount == 1)
                {
                    // In single-number plays, each number becomes its own bet; for example, "1 5
                    // 8" becomes three bets.
                    list.AddRange(numbers.Select(x => new int[] { x }));
                }
                else if (numbers.Length == NumberCount)
                {
                    // Bets with the wrong count of numbers are skipped.
                    list.Add(numbers);
                }
            }
            return list;
        }

        /// <summary>
        /// 一期是否中奖：不定位胆看全部号码，其余看从起始位置起的号码；组选不计顺序
        /// </summary>
        private bool IsHit(List<int[]> plan, int[] draw)
        {
            if (planName.StartsWith("不定位"))
            {
                return plan.Any(x => draw.Contains(x[0]));
            }
            // For example, Position 2 with NumberCount 3 on the draw 1,2,3,4,5 gives 2,3,4.
            int[] part = draw.Skip(Position - 1).Take(NumberCount).ToArray();
            if (planName.Contains("组选"))
            {
                // Both sides are sorted before comparing, so a plan of 4 3 2 matches 2,3,4.
                // Repeated numbers must match in count.
                return plan.Any(x => x.OrderBy(n => n).SequenceEqual(part.OrderBy(n => n)));
            }
            return plan.Any(x => x.SequenceEqual(part));
        }
        #endregion

        #region 群发文本
        /// <summary>
        /// 群发文本：计划昵称与玩法，再列最近 DataCount 行；未输入计划号码时为空
        /// </summary>
        public string PlanText()
        {
            if (string.IsNullOrWhiteSpace(NumStr))
            {
                return "";
            }
            var planQunFa = CoreApp.Current.CurrentClient.PlanQunFaFormatManager;
            var sb = new StringBuilder();
            sb.Append(planQunFa.PlanNick + " " + planName + "\r\n");
            // For example, 10 rows with DataCount 3 skip the first 7.
            foreach (var row in CachePlanDatas.Skip(Math.Max(0, CachePlanDatas.Count - planQunFa.DataCount)))
            {
                sb.Append(row.TermString + " 【" + NumStr.Trim() + "】 ");
                // The pending row has no draw, so it never shows one.
                if (planQunFa.ShowClycleData && !string.IsNullOrEmpty(row.DrawData))
                {
                    sb.Append("开【" + row.DrawData + "】 ");
                }
                sb.Append(row.Result + "\r\n");
            }
            return sb.ToString();
        }
        #endregion
    }
}

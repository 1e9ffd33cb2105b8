/*
 * Backs a probability calculator with three independent sections, A, B and C, each with its own
 * bound inputs and result property. ComputeCommand receives the section tag as a string parameter,
 * reads that section's inputs, writes the result through a property that raises change
 * notification, then sets that section's Visibility property from Collapsed to Visible. No state
 * is shared between sections, so they can be computed in any order.
 */
using taltanor.Models;
using System;
using System.Windows;

namespace taltanor.ViewModels
{
    public class ProbabilityVModel: ModelBase
    {
        #region 段落A属性
        private int num1 = 100;//段落A 出现号码数量
        private int num2 = 50;//段落A 目标号码数量
        private int num3 = 3;//段落A 持续次数

        private string successRate;//段落A 成功率
        #endregion
        #region 段落B属性
        private int num4 = 100;//段落B 出现号码数量
        private int num5 = 50;//段落B 目标号码数量

        /// <summary>
        /// Section B reads this as a percentage: it is divided by 100 and capped at 1, so the
        /// default 0.5 means a target of 0.005.
        /// </summary>
        private double num6 = 0.5;//段落B 成功率
        private int criticalPeriod;//段落B 关键期
        #endregion
        #region 段落C属性
        private int num7 = 100;//段落C 出现号码数量
        private int num8 = 30;//段落C 目标号码数量
        private int num9 = 100;//段落C 期数

        private int maximum;//段落C 最大值
        private int minimum;//段落C 最小值
        #endregion

        /// <summary>
        /// All three start Collapsed and are only ever set to Visible, by OnComputeCommand.
        /// </summary>
        private System.Windows.Visibility _Visibility1 = System.Windows.Visibility.Collapsed;
        private System.Windows.Visibility _Visibility2 = System.Windows.Visibility.Collapsed;
        private System.Windows.Visibility _Visibility3 = System.Windows.Visibility.Collapsed;

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public ProbabilityVModel()
        {
        }
        #region 段落A公共属性
        public int Num1
        {
            get { return num1; }
            set
            {
                num1 = value;
                this.OnPropertyChanged("Num1");
            }
        }

        public int Num2
        {
            get { return num2; }
            set
            {
                num2 = value;
                this.OnPropertyChanged("Num2");
            }
        }

        public int Num3
        {
            get { return num3; }
            set
            {
                num3 = value;
                this.OnPropertyChanged("Num3");
            }
        }

        /// <summary>
        /// 段落A 成功率
        /// </summary>
        public string SuccessRate
        {
            get { return successRate; }
            set
            {
                successRate = value;
                this.OnPropertyChanged("SuccessRate");
            }
        }
        #endregion

        #region 段落B公共属性
        public int Num4
        {
            get { return num4; }
            set
            {
                num4 = value;
                this.OnPropertyChanged("Num4");
            }
        }

        public int Num5
        {
            get { return num5; }
            set
            {
                num5 = value;
                this.OnPropertyChanged("Num5");
            }
        }

        public double Num6
        {
            get { return num6; }
            set
            {
                num6 = value;
                this.OnPropertyChanged("Num6");
            }
        }
        /// <summary>
        /// 出现关键期
        /// </summary>
        public int CriticalPeriod
        {
            get { return criticalPeriod; }
            set
            {
                criticalPeriod = value;
                this.OnPropertyChanged("CriticalPeriod");
            }
        }
        #endregion

        #region 段落C公共属性
        public int Num7
        {
            get { return num7; }
            set
            {
                num7 = value;
                this.OnPropertyChanged("Num7");
            }
        }

        public int Num8
        {
            get { return num8; }
            set
            {
                num8 = value;
                this.OnPropertyChanged("Num8");
            }
        }

        public int Num9
        {
            get { return num9; }
            set
            {
                num9 = value;
                this.OnPropertyChanged("Num9");
            }
        }
        /// <summary>
        /// 最大值
        /// </summary>
        public int Maximum
        {
            get { return maximum; }
            set
            {
                maximum = value;
                this.OnPropertyChanged("Maximum");
            }
        }
        /// <summary>
        /// 最小值
        /// </summary>
        public int Minimum
        {
            get { return minimum; }
            set
            {
                minimum = value;
                this.OnPropertyChanged("Minimum");
            }
        }
        #endregion

        public Visibility Visibility1
        {
            get { return _Visibility1; }
            set
            {
                _Visibility1 = value;
                this.OnPropertyChanged("Visibility1");
            }
        }

        public Visibility Visibility2
        {
            get { return _Visibility2; }
            set
            {
                _Visibility2 = value;
                this.OnPropertyChanged("Visibility2");
            }
        }

        public Visibility Visibility3
        {
            get { return _Visibility3; }
            set
            {
                _Visibility3 = value;
                this.OnPropertyChanged("Visibility3");
            }
        }
        #endregion 构造函数

        #region ComputeCommand
        /// <summary>
        /// ComputeCommand未初始化
        /// </summary>
        public RelayCommand ComputeCommand
        {
            get
            {
                return computeCommand
                    ?? (computeCommand = new RelayCommand(OnComputeCommand));
            }
            set
            {
                computeCommand = value;
            }
        }

        private RelayCommand computeCommand;

        /// <summary>
        /// ComputeCommand执行命令
        /// </summary>
        private void OnComputeCommand(object obj)
        {
            // The parameter is the section tag; a null or non-string parameter, or any tag other
            // than "1", "2" or "3", changes nothing.
            if (null == obj) return;
            var itemTag = obj as string;
            if (itemTag == "1")
            {
                int allcount = Num1;    // 当前出现的号码数量
                int targetcount = Num2;  // 在上面的号码中,有多少号码与目标号码是重复的
                int lastnum = Num3;       // 期望是否连续出现(只要出现过连续几期的都算为命中)
                // Multiplying by 1.0 forces floating-point division, so 50 of 100 gives 0.5 rather
                // than the integer 0.
                double Probability = targetcount * 1.0 / allcount;
                double Ps = 0;
                if (1 == lastnum)
                {
                    Ps = Probability;
                }
                else
                {
                    // Chance of at least one hit in lastnum independent tries; with the defaults
                    // 0.5 and 3 this is 1 - 0.5^3 = 0.875, shown as "0.875" by the "f3" format.
                    // The lastnum 1 branch gives the same value this formula would.
                    Ps = 1 - Math.Pow(1 - Probability, lastnum);
                }
                SuccessRate = Ps.ToString("f3");
                Visibility1 = Visibility.Visible;
            }
            else if (itemTag == "2")
            {
                int allcount = Num4;    // 当前出现的号码数量
                int targetcount = Num5;  // 在上面的号码中,有多少号码与目标号码是重复的 目标成功率为Probability, 直到有多少期出现才可以达到Probability
                double Probability = Num6;

                double Ps = targetcount * 1.0 / allcount;
                // Example: Num6 = 90 gives a target of 0.9.
                Probability = Math.Min(Probability * 1.0 / 100, 1);
                double Period = 0;

                // Finds the smallest i for which 1-(1-Ps)^i reaches the target; with Ps 0.5 and
                // target 0.9 the passes give 0.5, 0.75, 0.875 and 0.9375, so CriticalPeriod is 4.
                // The do-while always runs once, so the result is never below 1, and when Ps is 0
                // the Ps > 0 test stops it after that first pass with i = 1.
                int i = 0;
                do
                {
                    i++;
                    Period = 1 - Math.Pow(1 - Ps, i);
                } while (Period < Probability && Ps > 0);
                CriticalPeriod = i;
                Visibility2 = Visibility.Visible;
            }
            if (itemTag == "3")
            {
                int allcount = Num7;    // 当前出现的号码数量
                int targetcount = Num8;  // 在上面的号码中,有多少号码与目标号码是重复的 目标为  targetall 出现    count 次 
                int count = Num9;		// 在最长/最大次行之内,出现几次 
                // Ratio of the appearing count to the target count; with the defaults 100 and 30
                // it is about 3.333.
                double Probability = allcount * 1.0 / targetcount;
                int tryMax = 0;
                double mostTryPs = 0;
                // Counts how many powers of the ratio stay within count: 3.333, 11.1 and 37.0 stay
                // at or under 100 while 123.5 exceeds it, so the loop exits at 4. When the ratio
                // is at most 1 the powers never exceed count, and the tryMax <= count test ends
                // the loop instead, giving count after the decrement.
                do
                {
                    tryMax++;
                    mostTryPs = Math.Pow(Probability, tryMax);
                } while (mostTryPs <= count && tryMax <= count);
                // The loop leaves tryMax one past the last exponent that passed, so this steps
                // back to it.
                tryMax--;

                // Same search with allcount/(allcount-targetcount); with the defaults 100/70 is
                // about 1.4286, whose 12th power is about 72.2 and 13th about 103.2, so Minimum
                // becomes 12. When Num8 equals Num7 the division gives infinity, the first pass
                // exceeds count and Minimum becomes 0.
                Double notaProbability = allcount * 1.0 / (allcount - targetcount);
                int tryMin = 0;
                double leastTryPs = 0;
                do
                {
                    tryMin++;
                    leastTryPs = Math.Pow(notaProbability, tryMin);
                } while (leastTryPs <= count && tryMin <= count);
                tryMin--;

                Maximum = tryMax;
                Minimum = tryMin;
                Visibility3 = Visibility.Visible;
            }
        }
        #endregion

    }
}

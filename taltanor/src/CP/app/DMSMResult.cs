/*
 * Holds the outcome of one plan run over a term range and turns it into display text. Result is
 * the shared state that every formatter branches on: -1 means pending, 0 a miss, int.MaxValue a
 * hit, and any other value a partial hit count. While a result is pending, the formatters compute
 * the next term from the client's current draw list. Once a result is known, they read
 * ActualEndTerm, ActualEndTermIndex and ActualEndData. Whoever sets Result must also set those
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using myDataTypeDefi;
using taltanor.DataEngine;

namespace taltanor.CP.app
{
	/// <summary>
	/// Term strings are cut to their trailing TermLength digits through GetLastString.
	/// </summary>
	public class DMSMResult
	{
		/// <summary>
		/// 策划开始的期号
		/// </summary>
		public int StartTerm { get; set; }
		/// <summary>
		/// 策划结束的期号
		/// </summary>
		public int EndTerm { get; set; }
		/// <summary>
		/// 实际开奖的期号
		/// </summary>
		public int? ActualEndTerm { get; set; }
		/// <summary>
		/// 实际开奖的期号的index
		/// </summary>
		public int? ActualEndTermIndex { get; set; }
        /// <summary>
        /// 实际开奖的号码头
        /// </summary>
        public string ActualEndData { get; set; }
        
        /// <summary>
        /// This is read afresh on each access, so switching the current lottery changes how many
        /// trailing digits every term shows.
        /// </summary>
        public static int TermLength => CoreApp.Current.CurrentLotteryInfo.MinTermStringCount;

		/// <summary>
		/// 计划命中的结果，-1表示未开，0表示没中，int.MaxValue表示中了，其它表示杀胆中了几个
		/// </summary>
		public int Result { get; set; }
        /// <summary>
        /// 投注号段
        /// </summary>
        public string PrizeNumber { get; set; }
		/// <summary>
		/// 策划的对象
		/// </summary>
		public DMSMObject Data { get; set; }

		public DMSMResult()
		{
			// A new result starts as pending, which every formatter treats as not yet drawn.
			Result = -1;
		}

		public string GetPlanRegionString()
		{
            // With TermLength 3, StartTerm 261214045 and EndTerm 261214047 give "045 - 047期". When
            // start equals end, only "047期" is shown.
            if (StartTerm != EndTerm)
            {
                return GetLastString(StartTerm, TermLength) + " - " + GetLastString(EndTerm, TermLength) + "期";
            }
            return GetLastString(EndTerm, TermLength) + "期";
		}

        public string GetPlanEndString()
        {
            // A non-pending result needs ActualEndTermIndex and ActualEndTerm to have values, or
            // .Value throws InvalidOperationException. The index is 0-based and is shown 1-based,
            // so index 1 prints as 2.
            if (Result != -1)
            {
                return "第" + (ActualEndTermIndex.Value + 1).ToString() + "期 - " +
                    GetLastString(ActualEndTerm.Value, TermLength) + "期 - " + ActualEndData;
            }
            else
            {
                List<LotteryData> dataSource = CoreApp.Current.CurrentClient.DataManager.DataSource;
                if (dataSource!=null && dataSource.Count>0)
                {
                    // For a pending result, the text shows the cycle index for StartTerm and the
                    // term after the newest loaded draw. That term comes from GetNextDataTerm with
                    // step 1 and is converted to int.
                    return "第" + CoreApp.Current.CurrentClient.DataManager.GetLastSubClycleIndex(StartTerm).ToString() + "期 - " +
                    GetLastString(Convert.ToInt32(CoreApp.Current.CurrentLotteryInfo.GetNextDataTerm(dataSource[dataSource.Count-1].Term.ToString(), 1)), TermLength) + "期进行中...";
                }
                // This is the fallback when no draws are loaded yet.
                return "进行中...";
            }
        }

		/// <summary>
		/// Builds the compact text for group messages. ShowRightIndex and ShowClycleData decide
		/// whether the text adds the cycle index and the "开" marker.
		/// </summary>
		public string GetPlanEndString_S()
		{
            try
            {
                if (Result == -1)
                {
                    var dataSource = CoreApp.Current.CurrentClient.DataManager.DataSource;
                    // No draws, or a single-term plan, gives an empty string because there is no
                    // progress to report.
                    if (dataSource == null || dataSource.Count == 0)
                        return "";
                    else if (StartTerm == EndTerm)
                        return "";
                    else if (!CoreApp.Current.CurrentClient.PlanQunFaFormatManager.ShowRightIndex)
                        return GetLastString(Convert.ToInt32(CoreApp.Current.CurrentLotteryInfo.GetNextDataTerm(dataSource[dataSource.Count - 1].Term.ToString(), 1)), TermLength) + "期 ";
                    else
                        return GetLastString(Convert.ToInt32(CoreApp.Current.CurrentLotteryInfo.GetNextDataTerm(dataSource[dataSource.Count - 1].Term.ToString(), 1)), TermLength) + "期（" + CoreApp.Current.CurrentClient.DataManager.GetLastSubClycleIndex(StartTerm).ToString() + "） ";
                }
                else
                {
                    string rstr = " ";
                    if (CoreApp.Current.CurrentClient.PlanQunFaFormatManager.ShowClycleData)
                    {
                        // This looks up the draw whose Term equals ActualEndTerm. If there is
                        // none, FirstOrDefault returns null, .DataString throws, and the catch
                        // below returns "".
                        rstr = CoreApp.Current.CurrentClient.DataManager.DataSource.FirstOrDefault((LotteryData x) => x.Term == ActualEndTerm).DataString;
                        // Multi-character numbers keep their spacing inside brackets.
                        // Single-character numbers have their spaces removed and get one space on
                        // each side.
                        if (CoreApp.Current.CurrentLotteryInfo.NumberStringLen > 1)
                            rstr = "【" + rstr.Trim() + "】";
                        else
                            rstr = " " + rstr.Replace(" ", "") + " ";
                    }
                    else
                    {
                        rstr = CoreApp.Current.CurrentClient.DataManager.DataSource.FirstOrDefault((LotteryData x) => x.Term == ActualEndTerm).DataString;
                        if (CoreApp.Current.CurrentLotteryInfo.NumberStringLen > 1)
                            rstr = "【" + rstr.Trim() + "】";
                        else
                        {
                            // Without cycle data and with single-character numbers, a set
                            // PrizeNumber replaces the drawn numbers in the text.
                            if (string.IsNullOrEmpty(PrizeNumber))
                                rstr = "【" + rstr.Trim() + "】";
                            else
                                rstr = " " + PrizeNumber.Replace(" ", "") + " ";
                        }
                    }
                    // A single-term plan drops the term prefix and shows only the drawn numbers.
                    if (StartTerm == EndTerm)
                    {
                        if (!CoreApp.Current.CurrentClient.PlanQunFaFormatManager.ShowClycleData)
                            return rstr;
                        else
                            return "开" + rstr;
                    }
                    else if (!CoreApp.Current.CurrentClient.PlanQunFaFormatManager.ShowRightIndex)
                        return GetLastString(ActualEndTerm.Value, TermLength) + "期" + rstr;
                    else
                        return GetLastString(ActualEndTerm.Value, TermLength) + "期 " + "开" + rstr;
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and yields an empty string, so one bad result does not
                // stop the rest of the message text.
                LogHelper.WriteLog(null, e);
                return "";
            }
		}
        /// <summary>
        /// 在计划预测区显示的中奖状态
        /// </summary>
        public string GetPlanResultString(bool isOrigin = false)
        {
            // The nicknames come from the client's format settings. Hit and miss append the
            // 1-based term index, so ActualEndTermIndex 1 gives "(2)". A partial result of 3 gives
            // RightNick + " 3 个".
            if (!isOrigin)
            {
                if (Result == -1)
                    return CoreApp.Current.CurrentClient.PlanQunFaFormatManager.WaitNick;
                else if (Result == 0)
                    return CoreApp.Current.CurrentClient.PlanQunFaFormatManager.ErrorNick + "(" + (ActualEndTermIndex.Value + 1).ToString() + ")";
                else if (Result == int.MaxValue)
                    return CoreApp.Current.CurrentClient.PlanQunFaFormatManager.RightNick + "(" + (ActualEndTermIndex.Value + 1).ToString() + ")";
                else
                    return CoreApp.Current.CurrentClient.PlanQunFaFormatManager.RightNick + " " + Result.ToString() + " 个";
            }
            else
            {
                // These fixed labels ignore the format settings.
                if (Result == -1)
                    return "等开";
                else if (Result == 0)
                    return "挂";
                else if (Result == int.MaxValue)
                    return "中";
                else
                    return "中 " + Result.ToString() + " 个";
            }
        }

		public string GetDMSMForecastString()
		{
			// Data must be assigned first, otherwise this throws NullReferenceException.
			return Data.PresentString;
		}
		public string GetQunFaForecastString()
		{
			return Data.QunFaString;
		}

		//显示到GridView上的文本
		public override string ToString()
		{
			// The four parts are joined with four spaces each.
			return GetPlanRegionString() + "    " + GetPlanEndString() + "    " + GetPlanResultString(false) + "    " + GetDMSMForecastString();
		}
        /// <summary>
        /// The last Len digits of the term, left-padded with zeros, e.g. 261214045 with Len 3
        /// becomes "045".
        /// </summary>
        private string GetLastString(int source, int Len)
        {
            // The number is padded before the cut, so Substring never gets a negative start: 7
            // with Len 3 becomes "007".
            var str1 = source.ToString().PadLeft(Len, '0');
            return str1.Substring(str1.Length - Len);
        }
    }
}

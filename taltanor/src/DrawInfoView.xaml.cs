/*
 * Shows the newest draw from the running app's data source in three labels and returns that list
 * to the caller. RefreshInfo keeps the fetched list in _dataSource. It also returns that field
 * when an exception is caught, so a failed refresh hands back either the list just fetched or the
 * one held before.
 */
using System;
using taltanor.CP.core;
using taltanor.CP.app;
using System.Windows.Controls;
using System.Collections.Generic;

namespace taltanor
{
    /// <summary>
    /// DrawInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class DrawInfoView : UserControl
    {
        List<LotteryData> _dataSource = new List<LotteryData>();
        /// <summary>
        /// 开奖面板数据
        /// </summary>
        public DrawInfoView()
        {
            InitializeComponent();
        }
        //刷新显示开奖数据
        public List<LotteryData> RefreshInfo()
        {
            try
            {
                _dataSource = CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>.CurApp.CurClient.DataManager.DataSource;
                // With no draws, all three labels show "--", and a new empty list is both kept and
                // returned.
                if (_dataSource.Count == 0)
                {
                    IssueText.Text = "--"; WinningText.Text = "--"; DrawTimeText.Text = "--";
 
                }

                if (_dataSource.Count == 0) {  return _dataSource=new List<LotteryData>();}

                // The last element is taken as the newest draw.
                LotteryData lastD = _dataSource[_dataSource.Count - 1];
                int Year = lastD.TermDate.Year;
                int Month = lastD.TermDate.Month;
                int Day = lastD.TermDate.Day;
                string str = "0000";
                string istr = "";

                // Terms shorter than four digits are padded on the left with zeros: term 23 takes
                // "00" and appears as 0023 after the date digits.
                if (lastD.Term.ToString().Length < 4)
                {
                    istr = str.Substring(0, 4 - lastD.Term.ToString().Length);
                }
                // A term longer than yyMMdd already holds its date and is shown as stored.
                // The date prefix comes from TermDate, so it gives the draw's date.
                IssueText.Text = lastD.Term.ToString().Length > 6 ? lastD.Term.ToString() : Year.ToString() + (Month < 10 ? "0" : "") + Month.ToString() + (Day < 10 ? "0" : "") + Day.ToString() + istr + lastD.Term.ToString();
                // Numbers stored space-separated are shown comma-separated: "1 2 3" becomes
                // "1,2,3".
                WinningText.Text = lastD.DataString.Replace(" ",",");
                DrawTimeText.Text = lastD.TermDate.ToString("yyyy-MM-dd HH:mm:ss");
                return _dataSource;
            }
            catch (Exception)
            {
                return _dataSource;
            }
        }
    }
}

/*
 * Edits the settings that shape the group-send text for plans. The constructor copies each saved
 * value from CurClient.PlanQunFaFormatManager into a control. Button_Ok_Click writes the values
 * back and closes with a true DialogResult, while Cancel closes without writing anything.
 * GetFormatPlanDataForQunFa0 builds a preview from the current controls, the client's latest draw
 * and each tab in TabItems, which the caller must assign before any preview appears; several check
 * and focus handlers run it again. Colours are kept as "R,G,B" strings in border Tags, and the web
 * safe code is kept in a field until OK is pressed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using taltanor.CP;
using taltanor.CP.app;
using taltanor.CP.core;
using taltanor.myThemes;
using taltanor.ViewModels;
using MessageBox = System.Windows.Forms.MessageBox;
using LotteryCoreApp = taltanor.CP.app.CoreApp<taltanor.CP.core.LotteryApp, taltanor.CP.core.LotteryClient, taltanor.CP.core.CoreAppExtendProperties>;

namespace taltanor
{
    /// <summary>
    /// QunFaFormatEditWindow.xaml 的交互逻辑
    /// </summary>
    public partial class QunFaFormatEditWindow : CSWindow
    {
        /// <summary>
        /// Holds the web page safe code being edited. It starts as the saved value and is replaced
        /// by Button_NewUrl_Click. It reaches the manager only in Button_Ok_Click, so Cancel drops
        /// a freshly generated code.
        /// </summary>
        private string _webSafeCode="";

        /// <summary>
        /// Selects how GetFormatPlanDataForQunFa0 reads the tabs. A value of 0 expects
        /// DataPlanSubPage children and 30-copy dividers; any other value expects
        /// PlanVerificationContentView children and 15-copy dividers.
        /// </summary>
        public int Type = 0;
        private const string SETTING_NODE_NAME = "QunFaFormatEditWindow";
        /// <summary>
        /// Tabs whose plan text goes into the preview. While this is null,
        /// GetFormatPlanDataForQunFa0 returns before touching Preview_Text.
        /// </summary>
        public IEnumerable<CSTabItem> TabItems; 

        /// <summary>
        /// Refreshed from DataManager.DataSource on each preview build; its last entry is taken as
        /// the newest draw.
        /// </summary>
        List<LotteryData> _dataSource = new List<LotteryData>();
        /// <summary>
        /// Setting IsChecked here can raise the Checked handlers, which rebuild the preview.
        /// TabItems is still null at that point, so those rebuilds stop before Preview_Text is
        /// written.
        /// </summary>
        public QunFaFormatEditWindow()
        {
            InitializeComponent(); 
            // The web panel is hidden when the app disallows web plan sending or when ServiceState
            // is in the range 0 to 3. A negative state, or one of 4 and above, leaves the panel
            // shown if web sending is allowed.
            if (!LotteryCoreApp.CurApp.ExtendProperties.AllowWebSendPlan || (LotteryCoreApp.CurApp.CurClient.ServiceState < 4 && LotteryCoreApp.CurApp.CurClient.ServiceState >= 0))
            {
                StackPanel_Web.Visibility = Visibility.Collapsed; 
            }
            TextEditor_PlanNick.Text = LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.PlanNick;
            TextEditor_TopTitle.Text = LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.TopTitle;
            TextEditor_BottomTip.Text = LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.BottomTip;
            NumberEditor_DataCount.Value = LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.DataCount;
            CheckBox_ShowLotteryDataForHead.IsChecked = LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.TakeNewLotteryDataForHead;
            CheckBox_ShowLotteryData.IsChecked = LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.TakeNewLotteryData;

            CheckBox_ShowClycleIndex.IsChecked = LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.ShowRightIndex;
            CheckBox_ShowClycleData.IsChecked = LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.ShowClycleData;
            TextEditor_RightNick.Text = LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.RightNick;
            TextEditor_ErrorNick.Text = LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.ErrorNick;
            TextEditor_WaitNick.Text = LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.WaitNick;

            TextEditor_SplitChar1.Text = LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.SplitString1;
            TextEditor_SplitChar2.Text = LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.SplitString1;
            NumberEditor_SendDelay.Value = LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.SendDelay;
            NumberEditor_SendFirstDelay.Value = LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.SendFirstDelay;

            CheckBox_PictureSend.IsChecked = LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.PictureSend;
            CheckBox_PictureSend0.IsChecked = LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.TextSend;
            NumberEditor_FontSize.Value = LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.FontSize;
            NumberEditor_PictureWidth.Value = LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.PictureWidth;
            // Each colour border keeps its colour as the manager's RGB string in Tag, which the
            // click handlers parse and Button_Ok_Click saves. Background is only the visible
            // swatch built from that string.
            BorderEdit_FontColor.Tag = LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.FontColor;
            BorderEdit_FontColor.Background = new System.Windows.Media.SolidColorBrush(StyleService.GetColorFromRGB(LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.FontColor));
            BorderEdit_FontColor2.Tag = LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.BgColor;
            BorderEdit_FontColor2.Background = new System.Windows.Media.SolidColorBrush(StyleService.GetColorFromRGB(LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.BgColor));

            _webSafeCode = LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.WebSafeCode;
            // The shown text is the share url from GetShareUrl(null), followed by a line with the
            // saved code. Button_NewUrl_Click passes the new code to GetShareUrl instead of null.
            TextEditor_PlanWebUrl.Text = LotteryCoreApp.CurApp.CurClient.GetShareUrl(null) + "\n\r密码：" +
                                         LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.WebSafeCode;

            CheckBox_AttachWebUrl.IsChecked= LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.AttachWebUrl;
            NumberEditor_WebFontSize.Value= LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.WebFontSize;
            BorderEdit_WebFontColor.Tag = LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.WebFontColor;
            BorderEdit_WebFontColor.Background = new System.Windows.Media.SolidColorBrush(StyleService.GetColorFromRGB(LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.WebFontColor));
        }

        /// <summary>
        /// Notifies "CloseWindow" first, then copies every control back into the shared manager.
        /// Setting DialogResult to true ends the dialog.
        /// </summary>
        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            Messenger.Messenger.Messengers.Notify("CloseWindow");

            LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.PlanNick = TextEditor_PlanNick.Text;
            LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.TopTitle = TextEditor_TopTitle.Text;
            LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.BottomTip = TextEditor_BottomTip.Text;
            LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.DataCount = (int)NumberEditor_DataCount.Value;
            // IsChecked.Value needs each box to hold true or false; a null (indeterminate) state
            // would throw here.
            LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.TakeNewLotteryDataForHead = CheckBox_ShowLotteryDataForHead.IsChecked.Value;
            LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.TakeNewLotteryData = CheckBox_ShowLotteryData.IsChecked.Value;
            LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.ShowRightIndex = CheckBox_ShowClycleIndex.IsChecked.Value;
            LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.ShowClycleData = CheckBox_ShowClycleData.IsChecked.Value;

            LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.RightNick = TextEditor_RightNick.Text;
            LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.ErrorNick = TextEditor_ErrorNick.Text;
            LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.WaitNick = TextEditor_WaitNick.Text;

            LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.SplitString1 = TextEditor_SplitChar1.Text;
            LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.SplitString2 = TextEditor_SplitChar2.Text;
            LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.SendDelay = (int)NumberEditor_SendDelay.Value;
            LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.SendFirstDelay = (int)NumberEditor_SendFirstDelay.Value;

            LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.PictureSend = CheckBox_PictureSend.IsChecked.Value;
            LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.TextSend = CheckBox_PictureSend0.IsChecked.Value;
            LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.FontSize = (int)NumberEditor_FontSize.Value;
            LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.PictureWidth = (int)NumberEditor_PictureWidth.Value;
            // Tags are saved as their "R,G,B" strings unchanged, so a colour the user never picked
            // keeps the value loaded in the constructor.
            LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.FontColor = BorderEdit_FontColor.Tag.ToString();
            LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.BgColor = BorderEdit_FontColor2.Tag.ToString();


            // The code comes from the field, not from the text of the url box.
            LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.WebSafeCode = _webSafeCode;

            LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.AttachWebUrl = CheckBox_AttachWebUrl.IsChecked.Value;
            LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.WebFontSize = (int)NumberEditor_WebFontSize.Value;
            LotteryCoreApp.CurApp.CurClient.PlanQunFaFormatManager.WebFontColor = BorderEdit_WebFontColor.Tag.ToString();

            this.DialogResult = true; 
        }

        /// <summary>
        /// Opens a colour dialog preset from the Tag's "R,G,B" string. Empty entries are dropped,
        /// so "10,,20,30" still gives three parts. Each part goes through Convert.ToByte, so a part
        /// above 255, or fewer than three parts, throws before the dialog shows. On OK the Tag
        /// becomes a string such as "255,0,128" and the swatch is rebuilt; any other result leaves
        /// both unchanged.
        /// </summary>
        private void BorderEdit_FontColor_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            var fontColor = new System.Windows.Forms.ColorDialog();
            var c = BorderEdit_FontColor.Tag.ToString() ;
            var split = c.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            fontColor.Color = System.Drawing.Color.FromArgb(Convert.ToByte(split[0]), Convert.ToByte(split[1]), Convert.ToByte(split[2]));
            if (fontColor.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                BorderEdit_FontColor.Tag = fontColor.Color.R + "," + fontColor.Color.G + "," + fontColor.Color.B;
                BorderEdit_FontColor.Background = new System.Windows.Media.SolidColorBrush(StyleService.GetColorFromRGB(BorderEdit_FontColor.Tag.ToString()));
            }
        }

        /// <summary>
        /// Same steps as the font colour handler, applied to the web font colour border that feeds
        /// WebFontColor.
        /// </summary>
        private void BorderEdit_WebFontColor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var fontColor = new System.Windows.Forms.ColorDialog();
            var c = BorderEdit_WebFontColor.Tag.ToString();
            var split = c.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            fontColor.Color = System.Drawing.Color.FromArgb(Convert.ToByte(split[0]), Convert.ToByte(split[1]), Convert.ToByte(split[2]));
            if (fontColor.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                BorderEdit_WebFontColor.Tag = fontColor.Color.R + "," + fontColor.Color.G + "," + fontColor.Color.B;
                BorderEdit_WebFontColor.Background = new System.Windows.Media.SolidColorBrush(StyleService.GetColorFromRGB(BorderEdit_WebFontColor.Tag.ToString()));
            }
        }
        /// <summary>
        /// Closes without writing anything back, so the manager keeps its earlier values, including
        /// the old safe code.
        /// </summary>
        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Makes a new 6-character code with Security.Cryptography.GetRandomCode and shows the url
        /// built for it. The manager receives the code only when OK is pressed.
        /// </summary>
        private void Button_NewUrl_Click(object sender, RoutedEventArgs e)
        {
            _webSafeCode = Security.Cryptography.GetRandomCode(6);
            TextEditor_PlanWebUrl.Text = LotteryCoreApp.CurApp.CurClient.GetShareUrl(_webSafeCode) + "\n\r密码：" +
                                          _webSafeCode;
        }

        /// <summary>
        /// Puts the url box text, including the code line, on the Windows Forms clipboard. The
        /// catch covers a clipboard held by another thread or program and shows the exception
        /// message in an error box.
        /// </summary>
        private void Button_CopyUrl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.Clipboard.SetDataObject(TextEditor_PlanWebUrl.Text);

                CSMessageBox.Show("复制成功！", "信息提示");
            }
            catch (Exception exception)
            {
                CSMessageBox.Show("复制失败：剪贴板被其他线程或应用程序占用。\n" + exception.Message, "信息提示", null, CSMesType.Error);
            }
        }

        private void button_SelectPath_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
            dlg.Title = "选择计划数据自动导出的路径";
            dlg.Filter = "文本文档(*.txt)|*.txt";
            dlg.ShowDialog();
        }

        /// <summary>
        /// Same pattern for the second colour border, whose Tag is saved as BgColor.
        /// </summary>
        private void BorderEdit_FontColor_MouseLeftButtonDown_2(object sender, MouseButtonEventArgs e)
        {
            var fontColor = new System.Windows.Forms.ColorDialog();
            var c = BorderEdit_FontColor2.Tag.ToString();
            var split = c.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            fontColor.Color = System.Drawing.Color.FromArgb(Convert.ToByte(split[0]), Convert.ToByte(split[1]), Convert.ToByte(split[2]));
            if (fontColor.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                BorderEdit_FontColor2.Tag = fontColor.Color.R + "," + fontColor.Color.G + "," + fontColor.Color.B;
                BorderEdit_FontColor2.Background = new System.Windows.Media.SolidColorBrush(StyleService.GetColorFromRGB(BorderEdit_FontColor2.Tag.ToString()));
            }
        }

        /// <summary>
        /// The null check matters while InitializeComponent is still building the window, since a
        /// box checked in XAML can raise Checked before the other box's field is set. Once both
        /// boxes exist, choosing text send clears the picture box, hides the picture settings and
        /// rebuilds the preview.
        /// </summary>
        private void CheckBox_PictureSend0_Checked(object sender, RoutedEventArgs e)
        {
            if (CheckBox_PictureSend != null)
            {
                CheckBox_PictureSend.IsChecked = false;
                PictureSet.Visibility = Visibility.Collapsed; 
                GetFormatPlanDataForQunFa0(); 
            }
        }

        /// <summary>
        /// Mirror of the text-send handler: choosing picture send clears the text box, shows
        /// PictureSet and rebuilds the preview.
        /// </summary>
        private void CheckBox_PictureSend_Checked(object sender, RoutedEventArgs e)
        {
            if (CheckBox_PictureSend0 != null)
            {
                CheckBox_PictureSend0.IsChecked = false;
                PictureSet.Visibility = Visibility.Visible; 
                GetFormatPlanDataForQunFa0();
            }
        }

        /// <summary>
        /// Builds the preview as one block placed between the top title and bottom tip of a
        /// CPPlanData. The block holds an optional head line with the latest draw, then a divider
        /// line plus text for each tab that yields some, then an optional tail line with the same
        /// draw. A non-null count, parsed with Convert.ToInt32, overrides the data count editor;
        /// for example, "5" asks each Type 0 tab for 5 rows.
        /// </summary>
        public void GetFormatPlanDataForQunFa0(string count = null)
        {
            // These three boxes start hidden and are shown again only when a tab is visited with a
            // non-zero Type.
            CheckBox_planDi.Visibility = Visibility.Collapsed;
            CheckBox_yingkui.Visibility = Visibility.Collapsed;
            CheckBox_NiChengLeft.Visibility = Visibility.Collapsed;
            // Divider length is counted in copies of the split string. With "-" and Type 0, a
            // divider is 30 dashes; otherwise it is 15.
            var splitCount = Type == 0 ? 30 : 15;
            var planDataCP = new CPPlanData();

            planDataCP.TopTip = TextEditor_TopTitle.Text;

            var text = new System.Text.StringBuilder();


            _dataSource = LotteryCoreApp.CurApp.CurClient.DataManager.DataSource;
            var dataCount = count == null ? (int)(NumberEditor_DataCount.Value) : Convert.ToInt32(count);
            // The head block needs the box checked and at least one draw; a null or empty source
            // skips it.
            if (CheckBox_ShowLotteryDataForHead.IsChecked.Value && _dataSource != null && _dataSource.Count != 0)
            {
                text.Append(GetSplitString(TextEditor_SplitChar2.Text, splitCount));
                text.Append("\r\n");

                var lastLotteryData = _dataSource[_dataSource.Count - 1];
                var year = lastLotteryData.TermDate.Year;
                var mth = lastLotteryData.TermDate.Month;
                var day = lastLotteryData.TermDate.Day;
                // A term of up to 6 digits is prefixed with the draw's date as yyyyMMdd (month 3 and
                // day 7 give "0307" after the year); a longer term holds its date and is shown as stored.
                text.Append(CoreApp.Current.CurrentLotteryInfo.Name + "第 【" + (lastLotteryData.Term.ToString().Length > 6 ? "" : year +
                            (mth < 10 ? "0" : "") + mth + (day < 10 ? "0" : "") + day) +
                             lastLotteryData.Term +
                            "】 期开奖号码：【" + lastLotteryData.DataString + "】");
                text.Append("\r\n");
            }
            var count0 = 0;

            // Returning here leaves Preview_Text as it was, so any head block already built is
            // dropped.
            if (TabItems == null)
            {
                return;
            }

            foreach (CSTabItem page in TabItems)
            {
                if (Type == 0)
                {
                    CheckBox_ShowClycleIndex.Visibility = Visibility.Visible;

                    // Type 0 expects every tab child to be a DataPlanSubPage. A tab skipped by
                    // AllowQunFa, or one giving blank text, adds neither a divider nor text.
                    var view = page.Child as DataPlanSubPage;

                    if (view.AllowQunFa)
                    {
                        var d = view.GetFormatPlanData(dataCount);
                        if (!string.IsNullOrWhiteSpace(d))
                        {
                            // Each included tab, whether first or not, starts with one divider
                            // line.
                            if (count0 == 0)
                            {
                                text.Append(GetSplitString(TextEditor_SplitChar2.Text, splitCount));
                                text.Append("\r\n");
                            }
                            else
                            {
                                text.Append(GetSplitString(TextEditor_SplitChar2.Text, splitCount));
                                text.Append("\r\n");
                            }
                            text.Append(d);

                            count0++;
                        }
                    }
                }
                else
                {
                    CheckBox_planDi.Visibility = Visibility.Visible;
                    CheckBox_yingkui.Visibility = Visibility.Visible;
                    CheckBox_NiChengLeft.Visibility = Visibility.Visible;


                    CheckBox_ShowClycleIndex.Visibility = Visibility.Collapsed;
                    // Non-zero Types read the plan text from the tab view's
                    // PlanVerificationContentVModel; an empty result adds nothing.
                    var view = (page.Child as PlanVerificationContentView).DataContext as PlanVerificationContentVModel;
                    var text0 = view.PlanText();
                    if (!string.IsNullOrEmpty(text0))
                    {
                        text.Append(GetSplitString(TextEditor_SplitChar2.Text, splitCount));
                        text.Append("\r\n");
                        text.Append(text0);
                    }
                }
            }
            

            // The tail block repeats the head format, including the same date prefix rule, for the
            // same latest draw after all tab text.
            if (CheckBox_ShowLotteryData.IsChecked.Value && _dataSource != null && _dataSource.Count != 0)
            {
                text.Append(GetSplitString(TextEditor_SplitChar2.Text, splitCount));
                text.Append("\r\n");

                var lastLotteryData = _dataSource[_dataSource.Count - 1];
                var year = lastLotteryData.TermDate.Year;
                var mth = lastLotteryData.TermDate.Month;
                var day = lastLotteryData.TermDate.Day;
                text.Append(CoreApp.Current.CurrentLotteryInfo.Name + "第 【" + (lastLotteryData.Term.ToString().Length > 6 ? "" : year +
                          (mth < 10 ? "0" : "") + mth + (day < 10 ? "0" : "") + day) +
                            lastLotteryData.Term +
                           "】 期开奖号码：【" + lastLotteryData.DataString + "】");
                text.Append("\r\n");
            }
            // All body text goes in as a single MainDatas entry, and CPPlanData.ToString produces
            // what the preview box shows.
            planDataCP.MainDatas.Add(text.ToString());
            planDataCP.BottomTip = TextEditor_BottomTip.Text;

            Preview_Text.Text = planDataCP.ToString();
        }

        /// <summary>
        /// Repeats splitChar count times; for example, "=*" with a count of 15 gives a 30-character
        /// line. An empty splitChar or a count of 0 gives an empty string.
        /// </summary>
        private string GetSplitString(string splitChar, int count)
        {
            var c = new System.Text.StringBuilder();
            for (int i = 0; i < count; i++)
            {
                c.Append(splitChar);
            }
            return c.ToString();
        }

        /// <summary>
        /// Checks the box again as soon as it is cleared, so clicking a checked box does not leave
        /// it off.
        /// </summary>
        private void CheckBox_PictureSend0_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox_PictureSend0.IsChecked = true;     
            e.Handled = false; 
        }

        /// <summary>
        /// Same re-check for the picture box.
        /// </summary>
        private void CheckBox_PictureSend_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox_PictureSend.IsChecked = true;
            e.Handled = false; 
        }

        /// <summary>
        /// Rebuilds the preview when the title editor loses focus, so the new top title appears in
        /// it.
        /// </summary>
        private void TextEditor_TopTitle_LostFocus(object sender, RoutedEventArgs e)
        {
            GetFormatPlanDataForQunFa0(); 
        }

        /// <summary>
        /// Rebuilds the preview when the cycle data box is checked.
        /// </summary>
        private void CheckBox_ShowClycleData_Checked(object sender, RoutedEventArgs e)
        {
            GetFormatPlanDataForQunFa0(); 
        }



    }
}

/*
 * Dialog that adds a new draw record or edits an existing one, with one numeric box per drawn
 * number. The constructor fixes how many boxes there are, using the app's configured count when
 * set and otherwise the number of number definitions of the current lottery. The Loaded handler
 * builds the boxes and fills them from the record being edited. OK validates that no box is empty,
 * builds a new LotteryData from the boxes in display order and sends it to the data manager's
 * NewData or EditData. The dialog closes with DialogResult true only when that call reports 1.
 */
using taltanor.CP.app;
using taltanor.CP.core;
using taltanor.myThemes;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace taltanor
{
    /// <summary>
    /// 数据编辑窗体
    /// </summary>
    public partial class DataEditWindow : CSWindow
    {
        //实际上表示层使用的开奖号码数量
        int _actualLotteryNumberCount;

        /// <summary>
        /// 源数据
        /// </summary>
        private LotteryData _sourceData;

        /// <summary>
        /// 创建开奖数据窗体
        /// </summary>
        public DataEditWindow()
        {
            InitializeComponent();

            // The extended property, when it has a value, overrides the definition count and may
            // exceed it, in which case extra boxes are added in the Loaded handler.
            if (!CoreApp.CurApp.ExtendProperties.ActualLotteryNumberCount.HasValue)
            {
                _actualLotteryNumberCount = CoreApp.Current.CurrentLotteryInfo.NumberInfos.Count;
            }
            else
            {
                _actualLotteryNumberCount = CoreApp.CurApp.ExtendProperties.ActualLotteryNumberCount.Value;
            }


            // The boxes are built on Loaded rather than here, so the editing constructor can set
            // _sourceData before they are filled.
            this.Loaded += DataEditWindow_Loaded;
        }

        /// <summary>
        /// 创建一个开奖数据窗体
        /// </summary>
        public DataEditWindow(LotteryData data)
            : this()
        {
            //用于修改
            _sourceData = data;
        }

        private void DataEditWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (_sourceData != null)
            {
                NumberEditor_DataTerm.Value = _sourceData.Term;

                // When editing, the term cannot be changed, so the term saved on OK is always the
                // term of the record being edited.
                NumberEditor_DataTerm.IsReadOnly = true;

                this.Title = "修改开奖数据";
            }


            // Boxes follow the order of the number definitions, taking each one's range and using
            // its name as the tooltip shown in validation messages.
            for (int i = 0; i < CoreApp.Current.CurrentLotteryInfo.NumberInfos.Count; i++)
            {
                //添加号码输入框到Panel中
                var txtNumber = new NumberEditor()
                {
                    UpDownButtonVisibility = Visibility.Collapsed,
                    MinValue = CoreApp.Current.CurrentLotteryInfo.NumberInfos[i].MinValue,
                    MaxValue = CoreApp.Current.CurrentLotteryInfo.NumberInfos[i].MaxValue,
                    Mask = "#####",
                    AllowNullInput = true,
                    ToolTip = CoreApp.Current.CurrentLotteryInfo.NumberInfos[i].Name,
                    Width = 50,
                    Margin = new Thickness(0, 5, 10, 0)
                };
                DataEditContainer.Children.Add(txtNumber);

                if (_sourceData != null)
                {
                    // When editing, the source record must hold at least one value per box, since
                    // it is indexed by box position.
                    txtNumber.Value = _sourceData.Data[i].Value;
                }
                else
                {
                    ((TextBox)txtNumber).Text = "";
                }
            }

            // Boxes beyond the defined numbers have only a minimum of 0 and a tooltip of the form
            // "第n位" counting from 1.
            if (CoreApp.Current.CurrentLotteryInfo.NumberInfos.Count < this._actualLotteryNumberCount)
            {
                int i = CoreApp.Current.CurrentLotteryInfo.NumberInfos.Count;
                for (; i < this._actualLotteryNumberCount; i++)
                {
                    var txtNumber = new NumberEditor()
                    {
                        UpDownButtonVisibility = Visibility.Collapsed,
                        MinValue = 0,
                        Mask = "#####",
                        AllowNullInput = true,
                        ToolTip = "第" + (i + 1).ToString() + "位",
                        Width = 50,
                        Margin = new Thickness(0, 5, 10, 0)
                    };
                    DataEditContainer.Children.Add(txtNumber);

                    if (_sourceData != null)
                    {
                        txtNumber.Value = _sourceData.Data[i].Value;
                    }
                    else
                    {
                        ((TextBox)txtNumber).Text = "";
                    }
                }
            }
        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            //新建开奖数据
            if (_sourceData == null)
            {
                // An empty box reports NaN because null input is allowed, so NaN is the
                // empty-field test here and below.
                if (double.IsNaN(NumberEditor_DataTerm.Value))
                {
                    CSMessageBox.Show("请输入开奖数据期数", "错误提示", this, CSMesType.Error);
                    NumberEditor_DataTerm.Focus();
                    return;
                }
                else
                {
                    // Finds the first empty box in display order and names it through its tooltip.
                    var enumItem = DataEditContainer.Children.Cast<NumberEditor>().FirstOrDefault(x => double.IsNaN(x.Value));
                    if (enumItem != null)
                    {
                        CSMessageBox.Show(enumItem.ToolTip.ToString() + "数据不能为空", "错误提示", this, CSMesType.Error);
                        enumItem.Focus();
                        return;
                    }
                }

                //保存开奖数据
                int term = (int)NumberEditor_DataTerm.Value;
                // One value slot per box, so box i maps directly to Data[i]; the term value is
                // cast to int, dropping any fraction.
                LotteryData lotteryData = new LotteryData(DataEditContainer.Children.Count, null);
                lotteryData.Term = term;
                lotteryData.TermDate = DateTime.Now;
                for (int i = 0; i < lotteryData.Data.Length; i++)
                {
                    NumberEditor ob = DataEditContainer.Children[i] as NumberEditor;
                    lotteryData.Data[i].Value = (float)ob.Value;
                }

                // A Result other than 1 is treated as failure and Remarks is shown, leaving the
                // dialog open for correction.
                var result = CoreApp.CurApp.CurClient.DataManager.NewData(lotteryData);
                if (result.Result != 1)
                {
                    CSMessageBox.Show(result.Remarks, "错误提示", this, CSMesType.Error);
                    return;
                }
            }
            else  //修改
            {
                // The term box is read-only in this branch, so only the number boxes need
                // checking.
                var enumItem = DataEditContainer.Children.Cast<NumberEditor>().FirstOrDefault(x => double.IsNaN(x.Value));
                if (enumItem != null)
                {
                    CSMessageBox.Show(enumItem.ToolTip.ToString() + "数据不能为空", "错误提示", this, CSMesType.Error);
                    enumItem.Focus();
                    return;
                }


                //保存开奖数据
                int term = (int)NumberEditor_DataTerm.Value;
                LotteryData lotteryData = new LotteryData(DataEditContainer.Children.Count, null);
                lotteryData.Term = term;
                // The original draw date is kept on edit, while a new record gets the current
                // time.
                lotteryData.TermDate = _sourceData.TermDate;
                for (int i = 0; i < lotteryData.Data.Length; i++)
                {
                    NumberEditor ob = DataEditContainer.Children[i] as NumberEditor;
                    lotteryData.Data[i].Value = (float)ob.Value;
                }

                //修改数据
                var result = CoreApp.CurApp.CurClient.DataManager.EditData(lotteryData);
                if (result.Result != 1)
                {
                    CSMessageBox.Show(result.Remarks, "错误提示", this, CSMesType.Error);
                    return;
                }
            }

            // Setting DialogResult closes the dialog and tells the caller the data was saved.
            this.DialogResult = true;
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes the dialog without saving anything.
            this.DialogResult = false;
        }

    }
}

/*
 * Shows a transient message bar whose appearance comes entirely from visual states. ShowMessage
 * fills the read-only Message, DetailMessage and DetailButtonVisibility properties, sets MesType
 * and MesButtons, then opens the bar. The setters of OpenState, MesType and MesButtons call
 * UpdateStates, which maps these values onto four state groups in the template. Ok and None
 * messages that are not opened in mode start a DispatcherTimer that closes the bar after
 * AutoCloseDuration, and the countdown pauses while the mouse is over the bar. Template buttons
 * send string parameters through ResponseCommand to switch between the simple and detail views, or
 * to close the bar and report a CSMesResult through CommandExecuted.
 */
using System;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace taltanor.myThemes
{
    public class MesTipBar : Control
    {

        /// <summary>
        /// Created on the first auto-closing open and reused afterwards; its Interval is copied
        /// from AutoCloseDuration only at creation, so later changes to AutoCloseDuration do not
        /// reach it.
        /// </summary>
        private DispatcherTimer _timer;
        public static readonly DependencyProperty CloseButtonVisibilityProperty = DependencyProperty.Register("CloseButtonVisibility", typeof(Visibility), typeof(MesTipBar), new PropertyMetadata(Visibility.Visible));
        /// <summary>
        /// Read-only properties registered with private keys: only this class can set them, while
        /// templates can still bind to the public property fields.
        /// </summary>
        private static readonly DependencyPropertyKey DetailButtonVisibilityKey = DependencyProperty.RegisterReadOnly("DetailButtonVisibility", typeof(Visibility), typeof(MesTipBar), new PropertyMetadata(Visibility.Collapsed));
        public static readonly DependencyProperty DetailButtonVisibilityProperty = DetailButtonVisibilityKey.DependencyProperty;
        public static readonly DependencyProperty AutoCloseDurationProperty = DependencyProperty.Register("AutoCloseDuration", typeof(TimeSpan), typeof(MesTipBar), new PropertyMetadata(TimeSpan.FromSeconds(1)));
        private static readonly DependencyPropertyKey MessageKey = DependencyProperty.RegisterReadOnly("Message", typeof(string), typeof(MesTipBar), new PropertyMetadata(""));
        public static readonly DependencyProperty MessageProperty = MessageKey.DependencyProperty;
        private static readonly DependencyPropertyKey DetailMessageKey = DependencyProperty.RegisterReadOnly("DetailMessage", typeof(string), typeof(MesTipBar), new PropertyMetadata(""));
        public static readonly DependencyProperty DetailMessageProperty = DetailMessageKey.DependencyProperty;
        private System.Windows.Input.ICommand _responseCommand;

        /// <summary>
        /// 消息通知类型
        /// </summary>
        public CSMesType MesType
        {
            get { return _mesType; }
            private set
            {
                _mesType = value;
                UpdateStates(true);
            }
        }
        /// <summary>
        /// 消息按钮显示类型
        /// </summary>
        public CSMesButtons MesButtons
        {
            private set { _mesButtons = value;
            UpdateStates(true);
            }
            get { return _mesButtons; }
        }
        /// <summary>
        /// 当前状态            
        /// </summary>
        public OpenState OpenState
        {
            private set
            {
                // Equal values are skipped, so UpdateStates runs only on a real change; MesType
                // and MesButtons refresh the states on every set.
                if (_openState == value) return;
                _openState = value;
                UpdateStates(true);
            }
            get { return _openState; }
        }
        /// <summary>
        /// 当执行一个命令时（CSMesResult）
        /// </summary>
        public event EventHandler<CommandExecutedEventArgs> CommandExecuted;

        public System.Windows.Input.ICommand ResponseCommand
        {
            get
            {
                if (_responseCommand == null)
                {
                    _responseCommand = new ActionCommand(ExeCommand);
                }

                return _responseCommand;
            }
        }

        /// <summary>
        /// 显示或隐藏关闭按钮
        /// </summary>
        public Visibility CloseButtonVisibility
        {
            get { return (Visibility)GetValue(CloseButtonVisibilityProperty); }
            set { SetValue(CloseButtonVisibilityProperty, value); }
        }
        /// <summary>
        /// 显示或隐藏详细信息按钮
        /// </summary>
        public Visibility DetailButtonVisibility
        {
            get { return (Visibility)GetValue(DetailButtonVisibilityProperty); }
            private set { SetValue(DetailButtonVisibilityKey, value); }
        }
        public TimeSpan AutoCloseDuration
        {
            get { return (TimeSpan)GetValue(AutoCloseDurationProperty); }
            set { SetValue(AutoCloseDurationProperty, value); }
        }
        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            private set { SetValue(MessageKey, value); }
        }
        public string DetailMessage
        {
            get { return (string)GetValue(DetailMessageProperty); }
            private set { SetValue(DetailMessageKey, value); }
        }

        static MesTipBar()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(MesTipBar), new FrameworkPropertyMetadata(typeof(MesTipBar)));
            
        }
        public MesTipBar()
        {
            // _openState already starts Closed, so the equality check turns this set into a no-op.
            this.OpenState = OpenState.Closed;
            // The bar never takes keyboard focus.
            this.IsTabStop = false;
            this.Focusable = false;
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            UpdateStates(false);
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // Hovering pauses the auto-close countdown.
            if (_timer != null) _timer.Stop();
        }
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // Restarts only for the auto-closing types and only in plain Open, so a bar switched
            // to the detail view stays open after the mouse leaves.
            if ((MesType == CSMesType.Ok || MesType == CSMesType.None) && OpenState == OpenState.Open
                 && _timer != null)
                _timer.Start();
        }

        /// <summary>
        /// 用MesTipBar显示一个操作消息
        /// </summary>
        /// <param name="mes">消息</param>
        /// <param name="detailMes">详细消息</param>
        /// <param name="mesType">消息通知类型</param>
        /// <param name="mesButtonOptions">消息按钮显示类型</param>
        public virtual void ShowMessage(string mes, string detailMes = "", CSMesType mesType = CSMesType.None, CSMesButtons mesButtonOptions = CSMesButtons.Ok, bool isMode = false)
        {
            Message = mes;
            DetailMessage = detailMes;
            // Whitespace-only details count as none and keep the detail button collapsed.
            DetailButtonVisibility = string.IsNullOrWhiteSpace(DetailMessage) ? Visibility.Collapsed : Visibility.Visible;
            MesType = mesType;
            MesButtons = mesButtonOptions;
            open(isMode);
        }
        public void CloseMessage()
        {
            close();
        }

        private void ExeCommand(object para)
        {
            if (para == null) return;
            // Comparisons here are case-sensitive. Detail turns Open into DetailOpen and every
            // other state into DetailOpenMode; Simple turns DetailOpen back into Open and every
            // other state into OpenMode.
            if (para.ToString() == "Detail")
            {
                OpenState = OpenState == OpenState.Open ? OpenState.DetailOpen : OpenState.DetailOpenMode;
                return;
            }
            if (para.ToString() == "Simple")
            {
                OpenState = OpenState == OpenState.DetailOpen ? OpenState.Open : OpenState.OpenMode;
                return;
            }
            CSMesResult resultVal;
            // Any other parameter must parse as a CSMesResult name or number; on success the bar
            // closes before CommandExecuted fires, so handlers see it already Closed, and values
            // that fail to parse are ignored.
            if (para != null && Enum.TryParse<CSMesResult>(para.ToString(), out resultVal))
            {
                close();
                if (CommandExecuted != null) CommandExecuted(this, new CommandExecutedEventArgs(resultVal));
            }
        }

        private OpenState _openState = OpenState.Closed;
        private CSMesType _mesType;
        private CSMesButtons _mesButtons;
        #region 过程
        private void open(bool isMode)
        {
            // Re-enables the mouse input that close turned off.
            IsHitTestVisible = true;
            OpenState = isMode ? OpenState.OpenMode : OpenState.Open;
            if (Opened != null) Opened(this, new EventArgs());

            // Stops any running countdown, so a new message gets a full interval, and modal or
            // non-Ok/None messages get no countdown at all.
            if (_timer != null)
                _timer.Stop();
            if ((MesType == CSMesType.Ok || MesType == CSMesType.None) && !isMode)
            {
                if (_timer == null)
                {
                    _timer = new DispatcherTimer();
                    _timer.Interval = AutoCloseDuration;
                    _timer.Tick += _timer_Tick;
                }
                _timer.Start();
            }
        }
        /// <summary>
        /// Closes once per start, because the timer is stopped after the close.
        /// </summary>
        private void _timer_Tick(object sender, EventArgs e)
        {
            close();
            _timer.Stop();
        } 
        private void close()
        {
            // While closed the bar lets mouse clicks pass through.
            IsHitTestVisible = false;
            OpenState = OpenState.Closed;
            // Closed is raised on every call, even when the bar was already closed.
            if (Closed != null) Closed(this, new EventArgs());
         }


        /// <summary>
        /// The template must define these names: DetailOpen shares the Open state and
        /// DetailOpenMode falls to OpenMode, with the detail view carried by the second group; the
        /// enum names are appended as they stand, so type Ok gives MesTypeOk and buttons Ok give
        /// MesButtonOk.
        /// </summary>
        protected void UpdateStates(bool useTransAction = true)
        {
            // Common States
            if (OpenState == OpenState.Closed)
                VisualStateManager.GoToState(this, "Closed", useTransAction);
            else if (OpenState == OpenState.Open || OpenState == OpenState.DetailOpen)
                VisualStateManager.GoToState(this, "Open", useTransAction);
            else VisualStateManager.GoToState(this, "OpenMode", useTransAction);

            // Detail Mes States
            if (OpenState == OpenState.DetailOpen || OpenState == OpenState.DetailOpenMode)
                VisualStateManager.GoToState(this, "DetailMes", useTransAction);
            else VisualStateManager.GoToState(this, "SimpleMes", useTransAction);

            // MesType States
            VisualStateManager.GoToState(this, "MesType" + MesType.ToString(), useTransAction);

            // MesButton States
            VisualStateManager.GoToState(this, "MesButton" + MesButtons.ToString(), useTransAction);
        }
        #endregion
        public event EventHandler Opened;
        public event EventHandler Closed;
    }
}

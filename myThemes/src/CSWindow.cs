/*
 * A Window subclass with its own default style and a process-wide config folder setting. It has
 * dependency properties for a mask and for showing the icon, the title and the tool menu, plus two
 * actions run from tool menu items. OnApplyTemplate finds the two menu items by part name and
 * wires their clicks to InitializationAction and CheckDataAction.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace taltanor.myThemes
{
    /// <summary>
    /// 主题窗口：在标题栏下显示图标、标题和工具菜单，并可用遮罩盖住窗口内容
    /// </summary>
    public class CSWindow : Window
    {
        #region 静态属性
        /// <summary>
        /// 配置文件根目录
        /// </summary>
        public static string ConfigRootFolder { get; set; }
        #endregion

        #region 依赖属性
        /// <summary>
        /// IsMask is a Visibility rather than a bool and defaults to Collapsed, so it can be bound
        /// straight to an element's Visibility.
        /// </summary>
        public static readonly DependencyProperty IsMaskProperty =
            DependencyProperty.Register("IsMask", typeof(Visibility), typeof(CSWindow), new PropertyMetadata(Visibility.Collapsed));
        /// <summary>
        /// 遮罩是否显示
        /// </summary>
        public Visibility IsMask
        {
            get { return (Visibility)GetValue(IsMaskProperty); }
            set { SetValue(IsMaskProperty, value); }
        }

        /// <summary>
        /// These flags default to false and have no change callback, so nothing in this class
        /// reacts to them; only bindings to them can.
        /// </summary>
        public static readonly DependencyProperty IsIconVisibleProperty =
            DependencyProperty.Register("IsIconVisible", typeof(bool), typeof(CSWindow), new PropertyMetadata(false));
        /// <summary>
        /// 是否在内容上方显示图标
        /// </summary>
        public bool IsIconVisible
        {
            get { return (bool)GetValue(IsIconVisibleProperty); }
            set { SetValue(IsIconVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsTitleVisibleProperty =
            DependencyProperty.Register("IsTitleVisible", typeof(bool), typeof(CSWindow), new PropertyMetadata(false));
        /// <summary>
        /// 是否在内容上方显示标题
        /// </summary>
        public bool IsTitleVisible
        {
            get { return (bool)GetValue(IsTitleVisibleProperty); }
            set { SetValue(IsTitleVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsToolIconVisibleProperty =
            DependencyProperty.Register("IsToolIconVisible", typeof(bool), typeof(CSWindow), new PropertyMetadata(false));
        /// <summary>
        /// 是否显示工具菜单（系统初始化、数据校验）
        /// </summary>
        public bool IsToolIconVisible
        {
            get { return (bool)GetValue(IsToolIconVisibleProperty); }
            set { SetValue(IsToolIconVisibleProperty, value); }
        }
        #endregion

        #region 工具菜单动作
        /// <summary>
        /// 工具菜单“系统初始化”执行的动作
        /// </summary>
        public Action InitializationAction { get; set; }
        /// <summary>
        /// 工具菜单“数据校验”执行的动作
        /// </summary>
        public Action CheckDataAction { get; set; }
        #endregion

        static CSWindow()
        {
            // Without this override the window would look up the plain Window theme style instead
            // of the CSWindow one.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CSWindow), new FrameworkPropertyMetadata(typeof(CSWindow)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The tool menu items call the actions set at the time of the click.
            var item = GetTemplateChild("PART_InitializationMenuItem") as MenuItem;
            // A missing part is skipped, and a null action makes the click do nothing.
            if (item != null) item.Click += (s, e) => { if (InitializationAction != null) InitializationAction(); };
            item = GetTemplateChild("PART_CheckDataMenuItem") as MenuItem;
            if (item != null) item.Click += (s, e) => { if (CheckDataAction != null) CheckDataAction(); };
        }
    }
}

/*
 * Menu types for the theme: plain Menu and ContextMenu subclasses, and SplitMenuItem, which turns
 * string icons into images and splits a top-level header's click between raising Click and opening
 * its submenu.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace taltanor.myThemes
{
    /// <summary>
    /// 菜单
    /// </summary>
    public class CSMenu : Menu
    {
    }

    /// <summary>
    /// 上下文菜单
    /// </summary>
    public class CSContextMenu : ContextMenu
    {
    }

    /// <summary>
    /// 分割菜单项：顶层带子项时点标题引发 Click，点箭头打开子项；子项的 Click 冒泡到父项；Icon 可以是图片路径
    /// </summary>
    public class SplitMenuItem : MenuItem
    {
        static SplitMenuItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SplitMenuItem), new FrameworkPropertyMetadata(typeof(SplitMenuItem)));
            // Coercion runs on every Icon assignment, so a string set in XAML or code is replaced
            // by an Image as the effective value.
            IconProperty.OverrideMetadata(typeof(SplitMenuItem), new FrameworkPropertyMetadata(null, null, CoerceIcon));
        }

        private static object CoerceIcon(DependencyObject d, object value)
        {
            // A path such as "/taltanor;Component/Images/Tool.png" is shown as that image.
            string path = value as string;
            if (path == null) return value;
            // A leading slash is taken as a path in the application package; anything else is
            // parsed as a relative or absolute URI.
            Uri uri = path.StartsWith("/") ? new Uri("pack://application:,,," + path) : new Uri(path, UriKind.RelativeOrAbsolute);
            return new Image() { Source = new BitmapImage(uri), Width = 16, Height = 16 };
        }

        /// <summary>
        /// 顶层带子项时，点在标题部分（PART_Header）引发 Click；点在箭头上照常打开子项
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            UIElement header = GetTemplateChild("PART_Header") as UIElement;
            if (Role == MenuItemRole.TopLevelHeader && header != null && header.IsMouseOver)
            {
                // Handling the event and returning skips the base handler, which would otherwise
                // open the submenu.
                e.Handled = true;
                OnClick();
                return;
            }
            base.OnMouseLeftButtonDown(e);
        }
    }
}

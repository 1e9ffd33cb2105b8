using System;
using System.Windows;
using System.Windows.Controls;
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
    /// 菜单项：子项的 Click 冒泡到父项；Icon 可以是图片路径
    /// </summary>
    public class SplitMenuItem : MenuItem
    {
        static SplitMenuItem()
        {
            IconProperty.OverrideMetadata(typeof(SplitMenuItem), new FrameworkPropertyMetadata(null, null, CoerceIcon));
        }

        private static object CoerceIcon(DependencyObject d, object value)
        {
            // A path such as "/taltanor;Component/Images/Tool.png" is shown as that image.
            string path = value as string;
            if (path == null) return value;
            Uri uri = path.StartsWith("/") ? new Uri("pack://application:,,," + path) : new Uri(path, UriKind.RelativeOrAbsolute);
            return new Image() { Source = new BitmapImage(uri), Width = 16, Height = 16 };
        }
    }
}

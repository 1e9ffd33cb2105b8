/*
 * A Button that only registers its own default style key, so its whole appearance comes from the
 * ImageButton theme style.
 */
using System.Windows;
using System.Windows.Controls;

namespace taltanor.myThemes
{
    /// <summary>
    /// 图标按钮（按名称显示编辑或关闭图标）
    /// </summary>
    public class ImageButton : Button
    {
        static ImageButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageButton), new FrameworkPropertyMetadata(typeof(ImageButton)));
        }
    }
}

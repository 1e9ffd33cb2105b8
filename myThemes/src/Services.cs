/*
 * Static helpers for dynamic resource references, color parsing, a resource key, tree item
 * selection, searching up the element tree, and opening a URI with the system handler.
 * TreeViewHelper.SelectItem is the one with real control flow: it walks the tree depth-first and
 * expands nodes so that their containers exist.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace taltanor.myThemes
{
    /// <summary>
    /// 全局资源绑定
    /// </summary>
    public static class GlobalResourceService
    {
        /// <summary>
        /// 把属性绑定到全局资源（资源改变时随之改变）
        /// </summary>
        public static void BindGlobalResource(this FrameworkElement element, DependencyProperty property, string resourceKey)
        {
            // SetResourceReference keeps a dynamic reference, so the property changes whenever the
            // resource under the key is replaced.
            element.SetResourceReference(property, resourceKey);
        }

        /// <summary>
        /// 把样式绑定到全局资源中的样式
        /// </summary>
        public static void SetStyleKey(this FrameworkElement element, string styleKey)
        {
            element.SetResourceReference(FrameworkElement.StyleProperty, styleKey);
        }
    }

    /// <summary>
    /// 颜色转换
    /// </summary>
    public static class StyleService
    {
        /// <summary>
        /// "#AARRGGBB"、"#RRGGBB" 或颜色名转为颜色
        /// </summary>
        public static Color GetColor(string color)
        {
            // Text that ColorConverter cannot parse throws instead of returning a default color.
            return (Color)ColorConverter.ConvertFromString(color);
        }

        /// <summary>
        /// "R,G,B" 转为颜色
        /// </summary>
        public static Color GetColorFromRGB(string rgb)
        {
            string[] parts = rgb.Split(',');
            // Example: " 255, 128,0" trims to 255, 128 and 0 and gives an opaque color; fewer than
            // three parts or a value over 255 throws, and any parts after the third are ignored.
            return Color.FromRgb(byte.Parse(parts[0].Trim()), byte.Parse(parts[1].Trim()), byte.Parse(parts[2].Trim()));
        }
    }

    /// <summary>
    /// 全局资源键
    /// </summary>
    public static class CSGlobalResource
    {
        /// <summary>
        /// 主题主色画刷（SolidColorBrush）的资源键
        /// </summary>
        public static readonly object MainBrushKey = "MainBrush";
    }

    /// <summary>
    /// 树操作
    /// </summary>
    public static class TreeViewHelper
    {
        /// <summary>
        /// 选中数据项：逐层展开节点查找它的容器
        /// </summary>
        public static void SelectItem(TreeView treeView, object item)
        {
            SelectItem((ItemsControl)treeView, item);
        }

        private static bool SelectItem(ItemsControl parent, object item)
        {
            foreach (object child in parent.Items)
            {
                // Items may be TreeViewItems themselves or data items whose generated containers
                // are looked up; an item with no container yet is skipped.
                TreeViewItem container = child as TreeViewItem ?? parent.ItemContainerGenerator.ContainerFromItem(child) as TreeViewItem;
                if (container == null) continue;
                // == on object compares references, so a boxed value or an equal but distinct
                // object never matches.
                if (child == item)
                {
                    container.IsSelected = true;
                    container.BringIntoView();
                    return true;
                }
                if (container.Items.Count > 0)
                {
                    // Expanding generates the child containers; the node is folded again when
                    // the item is not below it.
                    bool expanded = container.IsExpanded;
                    container.IsExpanded = true;
                    // Example: for A containing B containing C, selecting C expands A and then B,
                    // selects C and leaves both ancestors expanded.
                    container.UpdateLayout();
                    if (SelectItem(container, item)) return true;
                    container.IsExpanded = expanded;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// 可视树查找
    /// </summary>
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// 从元素自身起向上查找第一个指定类型的元素，找不到时为 null
        /// </summary>
        public static DependencyObject FindFirstParentByType(this DependencyObject element, Type type)
        {
            while (element != null && !type.IsInstanceOfType(element))
            {
                // Content elements such as a Run are not Visuals, so their parent comes from the
                // logical tree; the walk ends with null at the root.
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            return element;
        }
    }

    /// <summary>
    /// 应用服务
    /// </summary>
    public static class AppServices
    {
        /// <summary>
        /// 用系统默认程序打开地址
        /// </summary>
        public static void OpenUri(Uri uri)
        {
            // UseShellExecute lets the system's default handler open the address, and AbsoluteUri
            // throws for a relative Uri.
            Process.Start(new ProcessStartInfo(uri.AbsoluteUri) { UseShellExecute = true });
        }
    }
}

/*
 * Lays out tab headers side by side, each at least ChildMinWidth wide. MeasureOverride totals the
 * widths, caches the total and whether it exceeds the available width, and raises an event
 * whenever either value changes. ArrangeOverride then repeats the same width rule to place each
 * child from left to right.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using myDataTypeDefi;

namespace taltanor.myThemes
{
    /// <summary>
    /// 标签头面板：横向排列，每项至少 ChildMinWidth 宽，总宽超出可用宽度时需要滚动
    /// </summary>
    public class CSStackPanel : Panel
    {
        #region 属性
        public static readonly DependencyProperty ChildMinWidthProperty =
            DependencyProperty.Register("ChildMinWidth", typeof(double), typeof(CSStackPanel), new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.AffectsMeasure));
        /// <summary>
        /// 每项的最小宽度
        /// </summary>
        public double ChildMinWidth
        {
            get { return (double)GetValue(ChildMinWidthProperty); }
            set { SetValue(ChildMinWidthProperty, value); }
        }

        private double _extendWidth;
        /// <summary>
        /// 所有项的总宽度
        /// </summary>
        public double ExtendWidth
        {
            get { return _extendWidth; }
        }

        private bool _needScrollViewer;
        /// <summary>
        /// 总宽度是否超出可用宽度
        /// </summary>
        public bool NeedScrollViewer
        {
            get { return _needScrollViewer; }
        }
        #endregion

        #region 事件
        public event EventHandler<CSEventArgs> NeedScrollViewerChanged;
        public event EventHandler<CSEventArgs> ExtendWidthChanged;
        #endregion

        protected override Size MeasureOverride(Size availableSize)
        {
            double width = 0, height = 0;
            foreach (UIElement child in Children)
            {
                // Infinite width lets each child report its natural width, while the height limit
                // still applies.
                child.Measure(new Size(double.PositiveInfinity, availableSize.Height));
                // Example: with ChildMinWidth 100 and children that want 60, 150 and 80, the total
                // is 100 + 150 + 100 = 350.
                width += Math.Max(ChildMinWidth, child.DesiredSize.Width);
                height = Math.Max(height, child.DesiredSize.Height);
            }

            // Events fire only when a value changes, and they run inside the layout pass; with no
            // children the total stays 0 and no event is raised.
            if (width != _extendWidth)
            {
                _extendWidth = width;
                if (ExtendWidthChanged != null) ExtendWidthChanged(this, new CSEventArgs(width));
            }
            bool need = width > availableSize.Width;
            if (need != _needScrollViewer)
            {
                _needScrollViewer = need;
                if (NeedScrollViewerChanged != null) NeedScrollViewerChanged(this, new CSEventArgs(need));
            }
            // With 350 needed and 300 available, the panel asks for 300, NeedScrollViewer becomes
            // true and ExtendWidth keeps 350.
            return new Size(Math.Min(width, availableSize.Width), height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            double x = 0;
            foreach (UIElement child in Children)
            {
                double width = Math.Max(ChildMinWidth, child.DesiredSize.Width);
                // This uses the DesiredSize from the last measure, so children past finalSize are
                // arranged beyond the panel's right edge.
                child.Arrange(new Rect(x, 0, width, finalSize.Height));
                x += width;
            }
            return finalSize;
        }
    }
}

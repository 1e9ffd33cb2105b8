// Stand-in for the Visifire chart renderer (assembly WPFVisifire.Charts): a plain WPF element that
// draws its series as columns, a line or a pie, with point labels and axis titles. View3D and
// AnimatedUpdate are kept but drawn flat and without animation; Theme picks the colours.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Visifire.Charts
{
    /// <summary>
    /// 图表
    /// </summary>
    public class Chart : FrameworkElement
    {
        private static readonly Dictionary<string, Color[]> Themes = new Dictionary<string, Color[]>
        {
            { "Theme1", new[] { Colors.SteelBlue, Colors.IndianRed, Colors.SeaGreen, Colors.Goldenrod, Colors.MediumPurple, Colors.Chocolate } },
            { "Theme2", new[] { Colors.DarkOrange, Colors.Teal, Colors.SlateBlue, Colors.OliveDrab, Colors.Crimson, Colors.CadetBlue } },
            { "Theme3", new[] { Colors.DimGray, Colors.DarkCyan, Colors.Peru, Colors.DarkSeaGreen, Colors.RosyBrown, Colors.SteelBlue } },
        };

        private string _theme = "Theme1";

        public Chart()
        {
            Series = new ObservableCollection<DataSeries>();
            AxesX = new ObservableCollection<Axis>();
            AxesY = new ObservableCollection<Axis>();
            TrendLines = new ObservableCollection<object>();
            Series.CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null)
                    foreach (DataSeries series in e.NewItems) series.Changed += (cs, ce) => InvalidateVisual();
                InvalidateVisual();
            };
            AxesX.CollectionChanged += (s, e) => InvalidateVisual();
            AxesY.CollectionChanged += (s, e) => InvalidateVisual();
        }

        public ObservableCollection<DataSeries> Series { get; private set; }
        public ObservableCollection<Axis> AxesX { get; private set; }
        public ObservableCollection<Axis> AxesY { get; private set; }
        /// <summary>
        /// 趋势线，此替身不绘制
        /// </summary>
        public ObservableCollection<object> TrendLines { get; private set; }
        public bool View3D { get; set; }
        public bool? AnimatedUpdate { get; set; }

        /// <summary>
        /// 主题名称 Theme1/Theme2/Theme3
        /// </summary>
        public string Theme
        {
            get { return _theme; }
            set { _theme = value; InvalidateVisual(); }
        }

        /// <summary>
        /// 把图表导出为PNG图片
        /// </summary>
        public void Export()
        {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog() { Filter = "PNG图片|*.png", FileName = "chart.png" };
            if (dialog.ShowDialog() != true || ActualWidth < 1 || ActualHeight < 1)
                return;
            RenderTargetBitmap bitmap = new RenderTargetBitmap((int)ActualWidth, (int)ActualHeight, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(this);
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (FileStream stream = File.Create(dialog.FileName))
            {
                encoder.Save(stream);
            }
        }

        protected override void OnRender(DrawingContext dc)
        {
            Rect area = new Rect(0, 0, ActualWidth, ActualHeight);
            dc.DrawRectangle(Brushes.White, null, area);
            Color[] colors = Themes.ContainsKey(_theme) ? Themes[_theme] : Themes["Theme1"];
            Rect plot = new Rect(40, 24, Math.Max(1, ActualWidth - 56), Math.Max(1, ActualHeight - 64));
            if (AxesY.Count > 0) DrawText(dc, AxesY[0].Title, AxesY[0], new Point(4, 4));
            if (AxesX.Count > 0) DrawText(dc, AxesX[0].Title, AxesX[0], new Point(plot.Left + plot.Width / 2, ActualHeight - 18));

            List<DataPoint> points = Series.SelectMany(x => x.DataPoints).ToList();
            if (points.Count == 0) return;
            // The value scale always runs from 0 to the largest YValue across all series (at least
            // 1), and no ticks, gridlines or axis values are drawn. Visifire, by contrast, scales
            // its axes to the data and labels them.
            double maxY = Math.Max(1, points.Max(x => x.YValue));
            Pen axisPen = new Pen(Brushes.Gray, 1);
            foreach (DataSeries series in Series)
            {
                int n = series.DataPoints.Count;
                if (n == 0) continue;
                bool label = series.LabelEnabled != false;
                if (series.RenderAs == RenderAs.Pie)
                {
                    DrawPie(dc, series, colors, label, new Point(plot.Left + plot.Width / 2, plot.Top + plot.Height / 2), Math.Min(plot.Width, plot.Height) / 2 - 10);
                    continue;
                }
                dc.DrawLine(axisPen, plot.BottomLeft, plot.BottomRight);
                dc.DrawLine(axisPen, plot.BottomLeft, plot.TopLeft);
                double step = plot.Width / n;
                Brush fill = new SolidColorBrush(colors[0]);
                Point? last = null;
                for (int i = 0; i < n; i++)
                {
                    DataPoint p = series.DataPoints[i];
                    double x = plot.Left + step * i + step / 2;
                    double y = plot.Bottom - plot.Height * p.YValue / maxY;
                    // Every RenderAs other than Pie and Column is drawn here as a line with dots,
                    // and each line or column series uses the theme's first colour. Visifire draws
                    // its other render types, such as bars and areas, in their own shapes and
                    // gives each series its own palette colour.
                    if (series.RenderAs == RenderAs.Column)
                        dc.DrawRectangle(fill, null, new Rect(x - step * 0.35, y, step * 0.7, plot.Bottom - y));
                    else
                    {
                        if (last != null) dc.DrawLine(new Pen(fill, 2), last.Value, new Point(x, y));
                        dc.DrawEllipse(fill, null, new Point(x, y), 3, 3);
                        last = new Point(x, y);
                    }
                    DrawText(dc, p.AxisXLabel, null, new Point(x, plot.Bottom + 2));
                    if (label) DrawText(dc, p.YValue.ToString(CultureInfo.CurrentCulture), null, new Point(x, y - 16));
                }
            }
        }

        private void DrawPie(DrawingContext dc, DataSeries series, Color[] colors, bool label, Point center, double radius)
        {
            double sum = series.DataPoints.Sum(x => Math.Max(0, x.YValue));
            if (sum <= 0 || radius <= 0) return;
            double angle = -Math.PI / 2;
            for (int i = 0; i < series.DataPoints.Count; i++)
            {
                DataPoint p = series.DataPoints[i];
                double sweep = 2 * Math.PI * Math.Max(0, p.YValue) / sum;
                if (sweep <= 0) continue;
                Point start = new Point(center.X + radius * Math.Cos(angle), center.Y + radius * Math.Sin(angle));
                Point end = new Point(center.X + radius * Math.Cos(angle + sweep), center.Y + radius * Math.Sin(angle + sweep));
                StreamGeometry geometry = new StreamGeometry();
                using (StreamGeometryContext ctx = geometry.Open())
                {
                    ctx.BeginFigure(center, true, true);
                    ctx.LineTo(start, true, false);
                    ctx.ArcTo(end, new Size(radius, radius), 0, sweep > Math.PI, SweepDirection.Clockwise, true, false);
                }
                dc.DrawGeometry(new SolidColorBrush(colors[i % colors.Length]), new Pen(Brushes.White, 1), geometry);
                double mid = angle + sweep / 2;
                string text = label ? p.AxisXLabel + ":" + p.YValue.ToString(CultureInfo.CurrentCulture) : p.AxisXLabel;
                DrawText(dc, text, null, new Point(center.X + radius * 0.7 * Math.Cos(mid), center.Y + radius * 0.7 * Math.Sin(mid) - 6));
                angle += sweep;
            }
        }

        /// <summary>
        /// 以position为上边中点绘制文字
        /// </summary>
        private void DrawText(DrawingContext dc, string text, Axis axis, Point position)
        {
            if (string.IsNullOrEmpty(text)) return;
            FormattedText ft = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Microsoft YaHei"),
                axis != null && axis.TitleFontSize > 0 ? axis.TitleFontSize : 11, axis != null && axis.TitleFontColor != null ? axis.TitleFontColor : Brushes.Black,
                VisualTreeHelper.GetDpi(this).PixelsPerDip);
            dc.DrawText(ft, new Point(axis != null && position.X < 10 ? position.X : position.X - ft.Width / 2, position.Y));
        }
    }
}

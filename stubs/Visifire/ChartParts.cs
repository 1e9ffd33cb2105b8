// Stand-in for the Visifire chart renderer (assembly WPFVisifire.Charts): the series, point and axis
// types that DataNorm_YiLou_Page and DataYiLouZouShiWindow fill; Chart draws them.
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace Visifire.Charts
{
    /// <summary>
    /// 序列的绘制形式
    /// </summary>
    public enum RenderAs
    {
        Column,
        Pie,
        Line
    }

    /// <summary>
    /// 数据点
    /// </summary>
    public class DataPoint
    {
        public double YValue { get; set; }
        public string AxisXLabel { get; set; }
    }

    /// <summary>
    /// 数据序列，点或形式改变时通知图表重绘
    /// </summary>
    public class DataSeries
    {
        private bool? _labelEnabled;
        private RenderAs _renderAs;

        internal event EventHandler Changed;

        public DataSeries()
        {
            DataPoints = new ObservableCollection<DataPoint>();
            DataPoints.CollectionChanged += (s, e) => OnChanged();
        }

        public ObservableCollection<DataPoint> DataPoints { get; private set; }

        /// <summary>
        /// 是否在点上显示数值
        /// </summary>
        public bool? LabelEnabled
        {
            get { return _labelEnabled; }
            set { _labelEnabled = value; OnChanged(); }
        }

        public RenderAs RenderAs
        {
            get { return _renderAs; }
            set { _renderAs = value; OnChanged(); }
        }

        private void OnChanged()
        {
            if (Changed != null) Changed(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// 坐标轴，只绘制标题
    /// </summary>
    public class Axis
    {
        public string Title { get; set; }
        public double TitleFontSize { get; set; }
        public Brush TitleFontColor { get; set; }
    }
}

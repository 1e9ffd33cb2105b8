/*
 * Shows, once LoadConfig has been called, one row per value with its appearance count and its
 * current, largest and average miss. The caller supplies all of these; the window computes nothing
 * from the data source.
 */
using System.Collections.Generic;
using System.Linq;
using taltanor.myThemes;

namespace taltanor
{
    /// <summary>
    /// 指标遗漏的统计分析：每个值的出现次数、当前遗漏、最大遗漏与平均遗漏
    /// </summary>
    public partial class DataYiLouTongJiWindow : CSWindow
    {
        public DataYiLouTongJiWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 载入遗漏数据；data为每个值的遗漏序列（第0项为当前遗漏，每次出现追加一项），terms为期号，最新一期在前，
        /// map为指标的值映射（如万位大小的 0/1 显示为 小/大），没有时显示值本身
        /// </summary>
        public void LoadConfig(string title, Dictionary<int, List<int>> data, List<int> terms, Dictionary<float, string> map)
        {
            Title = title;
            // Reads terms[0] as the newest term and the last entry as the oldest.
            tbk_DataDuring.Text = terms.Count > 0 ? "统计从 " + terms[0] + " 期到 " + terms[terms.Count - 1] + " 期的遗漏数据" : "没有数据";
            // Rows are sorted by value. For example, [3, 5, 2] gives 2 appearances, current 3, max
            // 5 and average 3.33, because the current miss is included in the average.
            DataGrid_TongJi.ItemsSource = data.OrderBy(x => x.Key).Select(x => new
            {
                号码 = map != null && map.ContainsKey(x.Key) ? map[x.Key] : x.Key.ToString(),
                出现次数 = x.Value.Count - 1,
                当前遗漏 = x.Value[0],
                最大遗漏 = x.Value.Max(),
                平均遗漏 = x.Value.Average().ToString("F2")
            }).ToList();
        }
    }
}

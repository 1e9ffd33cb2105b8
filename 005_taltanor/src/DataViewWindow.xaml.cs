using taltanor.myThemes;

namespace taltanor
{
    /// <summary>
    /// 开奖数据窗口
    /// </summary>
    public partial class DataViewWindow : CSWindow
    {
        public DataViewWindow()
        {
            InitializeComponent();
        }
    }
}

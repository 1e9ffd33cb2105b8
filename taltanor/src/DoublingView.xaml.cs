using System.Windows.Controls;

namespace taltanor
{
    /// <summary>
    /// DoublingView.xaml 的交互逻辑
    /// </summary>
    public partial class DoublingView : UserControl
    {
        /// <summary>
        /// 倍投计算，绑定 DoublingVModel
        /// </summary>
        public DoublingView()
        {
            InitializeComponent();
        }
    }
}

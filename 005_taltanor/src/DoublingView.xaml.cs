using System.Windows;
using System.Windows.Controls;

namespace taltanor
{
    /// <summary>
    /// DoublingView.xaml 的交互逻辑
    /// </summary>
    public partial class DoublingView : UserControl
    {
        /// <summary>
        /// Two checkboxes only; this control has no code behind.
        /// </summary>
        public DoublingView()
        {
            InitializeComponent();
        }
    }
}

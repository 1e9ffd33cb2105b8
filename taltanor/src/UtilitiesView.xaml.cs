/*
 * Code-behind for a WPF user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace taltanor
{
    /// <summary>
    /// UtilitiesView.xaml 的交互逻辑
    /// </summary>
    public partial class UtilitiesView : UserControl
    {
        public UtilitiesView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a WPF user control that only loads its XAML layout in the constructor.
 */
using System.Windows.Controls;

namespace taltanor
{
    /// <summary>
    /// PlanVerificationContentView.xaml 的交互逻辑
    /// </summary>
    public partial class PlanVerificationContentView : UserControl
    {
        public PlanVerificationContentView()
        {
            InitializeComponent();
        }
    }
}

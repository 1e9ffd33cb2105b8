/*
 * Code-behind for a user control whose constructor only loads the layout declared in its XAML.
 */
using System.Windows.Controls;

namespace taltanor
{
    public partial class ProbabilityView : UserControl
    {
        /// <summary>
        /// 三个概率计算器，绑定 ProbabilityVModel
        /// </summary>
        public ProbabilityView()
        {
            InitializeComponent();
        }
    }
}

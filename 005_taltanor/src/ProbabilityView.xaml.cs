using System.Windows;
using System.Windows.Controls;
using taltanor.CP.app;
using taltanor.CP.core;
using myDataTypeDefi;
using taltanor.CP;

namespace taltanor
{
    public partial class ProbabilityView : UserControl
    {
        /// <summary>
        /// Only loads the XAML; the view has no code-behind behavior.
        /// </summary>
        public ProbabilityView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Exposes two visibility properties that bindings can set, one for loading content and one for an
 * update prompt. Its buttons only broadcast UpdateStart or UpdateCancel through the messenger and
 * keep no state, so any listener of those messages carries out the choice.
 */
using System.Windows;
using System.Windows.Controls;

namespace taltanor
{
    /// <summary>
    /// LoadingView.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingView : UserControl
    {
        /// <summary>
        /// These are dependency properties, so XAML bindings and styles can set them.
        /// LoadingVisibility defaults to Visible and UpdateVisibility to Collapsed.
        /// </summary>
        public static readonly DependencyProperty LoadingVisibilityProperty =
            DependencyProperty.Register("LoadingVisibility", typeof(Visibility), typeof(LoadingView), new PropertyMetadata(Visibility.Visible));
        public static readonly DependencyProperty UpdateVisibilityProperty =
            DependencyProperty.Register("UpdateVisibility", typeof(Visibility), typeof(LoadingView), new PropertyMetadata(Visibility.Collapsed));
        public LoadingView()
        {
            InitializeComponent();
        }
        public Visibility LoadingVisibility
        {
            get { return (Visibility)GetValue(LoadingVisibilityProperty); }
            set { SetValue(LoadingVisibilityProperty, value); }
        }
        public Visibility UpdateVisibility
        {
            get { return (Visibility)GetValue(UpdateVisibilityProperty); }
            set { SetValue(UpdateVisibilityProperty, value); }
        }

       
        private void update_Click(object sender, RoutedEventArgs e)
        {
            // Only the message name is sent; no argument goes with it.
            taltanor.Messenger.Messenger.Messengers.Notify("UpdateStart");
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            taltanor.Messenger.Messenger.Messengers.Notify("UpdateCancel");
        }

        private void jiance_Click(object sender, RoutedEventArgs e)
        {
            
        }
    }
}

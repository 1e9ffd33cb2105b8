/*
 * Shows a message in a non-modal window, owned by the main window, that closes itself two seconds
 * later. The static Show creates a new window on each call, starts its timer and shows it.
 * TimerTick then stops and unhooks the timer and closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace taltanor
{
    /// <summary>
    /// Interaction logic for MessagePromptBox.xaml
    /// </summary>
    public partial class MessagePromptBox : Window
    {
        /// <summary>
        /// Shared lock taken around window creation by every Show call.
        /// </summary>
        public static readonly object obj = new object();
        public MessagePromptBox()
        {
            InitializeComponent();
        }
        public static void Show(string message)
        {
            try
            {
                lock (MessagePromptBox.obj)
                {
                    MessagePromptBox mpBox = new MessagePromptBox()
                    {
                        messagetext = { Text = message },
                        Owner = App.Current.MainWindow
                    };
                    // The timer starts just before Show, so the two seconds run from about when
                    // the window appears.
                    mpBox.StartCloseTimer();
                    mpBox.Show();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        private void StartCloseTimer()
        {
            System.Windows.Threading.DispatcherTimer closeTimer = new System.Windows.Threading.DispatcherTimer();
            closeTimer.Interval = TimeSpan.FromSeconds(2);
            closeTimer.Tick += this.TimerTick;
            closeTimer.Start();
        }

        private void TimerTick(object sender, EventArgs e)
        {
            // The timer is held only locally, so the handler reaches it through sender. Stopping
            // and unhooking it makes the close happen once.
            System.Windows.Threading.DispatcherTimer closeTimer = (System.Windows.Threading.DispatcherTimer)sender;
            closeTimer.Stop();
            closeTimer.Tick -= this.TimerTick;
            this.Close();
        }
    }
}

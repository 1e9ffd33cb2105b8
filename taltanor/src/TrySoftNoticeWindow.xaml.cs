/*
 * Fills a notice window's three link buttons with the software list name. When contact info is
 * shown, it sets their target addresses from the app settings. When contact info is hidden, it
 * routes all three clicks to a message box showing the contact number instead.
 */
using taltanor.CP.app;
using taltanor.CP.core;
using taltanor.myThemes;
using System.Windows;

namespace taltanor
{
    public partial class TrySoftNoticeWindow : CSWindow
    {
        public TrySoftNoticeWindow()
        {
            InitializeComponent();

            this.HyperlinkButton_SoftView.Content = CoreApp.Current.SoftListName;
            this.HyperlinkButton_SoftView.ToolTip = "点击进入" + CoreApp.Current.SoftListName;

            if (!CoreApp.CurApp.ExtendProperties.HideContactInfo)
            {
                // The Uri constructor throws if any configured address is not a valid absolute
                // URI, which would stop the window from being built.
                buyUrl.NavigateUri = new System.Uri(CoreApp.Current.BuyUrl);
                HyperlinkButton_Contact.NavigateUri = new System.Uri(CoreApp.Current.ContactUrl);
                HyperlinkButton_SoftView.NavigateUri = new System.Uri(CoreApp.Current.SoftListUrl);
            }
            else
            {
                // In this branch no addresses are set, so each click handler only shows the
                // contact message.
                this.buyUrl.Click += new RoutedEventHandler(HyperlinkButton_Click);
                this.HyperlinkButton_Contact.Click += new RoutedEventHandler(HyperlinkButton_Click);
                this.HyperlinkButton_SoftView.Click += new RoutedEventHandler(HyperlinkButton_Click);
            }
        }

        void HyperlinkButton_Click(object sender, RoutedEventArgs e)
        {
            myThemes.CSMessageBox.Show("请联系QQ：" + CoreApp.Current.ContactQQ);
        }
    }
}

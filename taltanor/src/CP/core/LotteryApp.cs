/*
 * Adapts the shared core application to WPF. The app config is fetched from AppLinker once and
 * cached, and the extended properties are built from it. Logging in merges the Color.xaml
 * dictionary into the application resources and, when the current client's ServiceState is zero or
 * more and a theme colour is stored, also sets the main brush directly; logging off removes both.
 * The remaining overrides route quitting, UI-thread work, messages and sound cues through the WPF
 * Application and SoundPlayer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using taltanor.CP.app;
using taltanor.myThemes;
using System.Xml.Linq;
using System.Media;

namespace taltanor.CP.core
{
    public class LotteryApp : CoreApp<LotteryApp, LotteryClient, CoreAppExtendProperties>
    {
        ResourceDictionary _colorRes;
        private XElement _appConfig;
        public override XElement AppConfig
        {
            get
            {
                // The AppLinker result is kept after the first call that returns a config; if it
                // returns null, later reads call it again.
                if (this._appConfig == null) { this._appConfig = AppLinker.Current.GetAppConfig(); }
                return this._appConfig;
            }
        }

        protected override CoreAppExtendProperties InitExtendProperties(XElement config)
        {
            // The config argument is not read here; the properties come from the AppConfig
            // property, which loads and caches the config on first use.
            return new CoreAppExtendProperties(AppConfig);
        }

        protected override void OnLogin(CoreClient newClient)
        {
            // Drops the previous color dictionary first so that repeated logins do not stack
            // copies.
            if (_colorRes != null) { Application.Current.Resources.MergedDictionaries.Remove(_colorRes); }
            // The check reads ServiceState from the app's current client rather than from
            // newClient. Both branches merge the same Color.xaml, and only a state of zero or
            // more, say 0, lets a saved theme colour apply, while a state of -1 keeps the
            // dictionary's own main brush.
            if (LotteryApp.CurApp.CurClient.ServiceState >= 0)
            {
                _colorRes = new ResourceDictionary();
                _colorRes.Source = new Uri("/taltanor;Component/Style/Color.xaml", UriKind.RelativeOrAbsolute);
                Application.Current.Resources.MergedDictionaries.Add(_colorRes);
                // A theme colour saved in 系统设置 overrides the main brush of Color.xaml until logoff.
                if (!string.IsNullOrEmpty(newClient.ThemeColor))
                {
                    // The brush is stored in the application dictionary itself, which WPF searches
                    // before its merged dictionaries, so it wins over the MainBrushKey entry in
                    // Color.xaml.
                    Application.Current.Resources[CSGlobalResource.MainBrushKey] = new System.Windows.Media.SolidColorBrush(StyleService.GetColor(newClient.ThemeColor));
                }
            }
            else
            {
                _colorRes = new ResourceDictionary();
                _colorRes.Source = new Uri("/taltanor;Component/Style/Color.xaml", UriKind.RelativeOrAbsolute);
                Application.Current.Resources.MergedDictionaries.Add(_colorRes);
            }
        }

        protected override void OnLogoff()
        {
            // Removes the main brush and the color dictionary added at login.
            Application.Current.Resources.Remove(CSGlobalResource.MainBrushKey);
            // Setting the field to null means a second logoff, or the next login, finds nothing to
            // remove.
            if (_colorRes != null)
            {
                Application.Current.Resources.MergedDictionaries.Remove(_colorRes);
                this._colorRes = null;
            }
        }

        public override void Quit()
        {
            // Quit does nothing when no main window is set.
            if (Application.Current.MainWindow != null)
            {
                Application.Current.MainWindow.Close();
            }
        }

        /// <summary>
        /// Queues the delegate asynchronously on the UI dispatcher; it is ignored when no
        /// Application exists.
        /// </summary>
        public override void Invoke(Delegate action)
        {
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.BeginInvoke(action);
            }
        }

        public override void ShowMessage(string message)
        {
            // The message box is modal and blocks the calling thread until it is dismissed.
            MessageBox.Show(message);
        }

        public override void PlayStartSound()
        {
            if (EnableSoundTip)
            {
                // Play is asynchronous, and the file path is relative to the application base
                // directory. Every sound here plays only when EnableSoundTip is set.
                using (System.Media.SoundPlayer sp = new SoundPlayer(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"Resources\Sounds\Startup.wav"))
                {
                    sp.Play();
                }
            }
        }

        public override void PlayNewNumbersSound()
        {
            if (this.EnableSoundTip)
            {
                using (System.Media.SoundPlayer sp = new SoundPlayer(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"Resources\Sounds\NewNumbers.wav"))
                {
                    sp.Play();
                }
            }
        }

        public override void PlayAlarmSound()
        {
            if (this.EnableSoundTip)
            {
                using (System.Media.SoundPlayer sp = new SoundPlayer(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"Resources\Sounds\Alarm.wav"))
                {
                    sp.Play();
                }
            }
        }

        public override void PlayDingdongSound()
        {
            if (this.EnableSoundTip)
            {
                using (System.Media.SoundPlayer sp = new SoundPlayer(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"Resources\Sounds\Dingdong.wav"))
                {
                    sp.Play();
                }
            }
        }

        public override void ShowUpdateNote()
        {
        }
    }
}

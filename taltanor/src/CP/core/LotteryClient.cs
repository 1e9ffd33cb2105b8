/*
 * Supplies the core client with lottery-specific managers through its two factory overrides; the
 * tick interval passes straight to the base client.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using taltanor.myThemes;
using System.Net.Sockets;
using taltanor.CP.app;
using taltanor.DataEngine;
using System.Windows.Forms;

namespace taltanor.CP.core
{
    public class LotteryClient : CoreClient
    {
        public LotteryClient(int clientTimerTickInterval) : base(clientTimerTickInterval)
        {
        }

        protected override CoreNormManager CreateNormManager()
        {
            // The norm manager is built from the norm configuration for the current ServiceState
            // plus ExtendNormConfig.xml in this client's user folder.
            return new taltanor.CP.core.LotteryNormManager(AppLinker.Current.GetNormConfig(this.ServiceState).ToString(), this.UserFolderPath + @"\ExtendNormConfig.xml");
        }

        protected override LotteryDataSourceManager CreateDataSourceManager()
        {
            return new LotteryDataSourceManager(
                Convert.ToInt32(LotteryApp.CurApp.ExtendProperties.MaxDataCount));
        }
    }
}

/*
 * Passes the norm XML text and the extended-norm file path to CoreNormManager, adding no behavior
 * of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using taltanor.myThemes;
using System.Net.Sockets;
using taltanor.CP.app;
using taltanor.DataEngine;

namespace taltanor.CP.core
{
    public class LotteryNormManager : CoreNormManager
    {
        public LotteryNormManager(string normXml, string clientExtendNormXmlPath)
            : base(normXml, clientExtendNormXmlPath)
        {
        }
    }
}

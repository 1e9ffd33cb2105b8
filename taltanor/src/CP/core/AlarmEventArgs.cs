/*
 * Event arguments carrying a list of app.AlarmInfo; the constructor stores the given list itself,
 * not a copy.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace taltanor.CP.core
{
    public class AlarmEventArgs : EventArgs
    {
        public List<app.AlarmInfo> AlarmInfos { get; private set; }
        public AlarmEventArgs(List<app.AlarmInfo> alarmInfos)
        {
            AlarmInfos = alarmInfos;
        }
    }
}

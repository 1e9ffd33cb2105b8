using System;
using System.Windows.Controls;
using myDataTypeDefi;
using taltanor.CP.core;

namespace taltanor
{
    /// <summary>
    /// 计划追号页
    /// </summary>
    public partial class DataPlanPage : UserControl, IPage
    {
        /// <summary>
        /// 发送计划条件到缩水组号，Param 为 object[]{IDataPlan, DMSMObject, bool 是否清空}
        /// </summary>
        public event EventHandler<CSEventArgs> SendGroupExpression;

        public DataPlanPage()
        {
            InitializeComponent();
        }

        #region IPage
        public bool IsFrozen { get; set; }

        public void Release()
        {
        }

        public void Reload()
        {
            drawInfoView.RefreshInfo();
        }

        public void NotifyChangedGlobalInfo(GlobalInfoType changeType, params object[] p)
        {
            if (!IsFrozen) ApplyChangedGlobalInfo();
        }

        public void ApplyChangedGlobalInfo()
        {
            Reload();
        }
        #endregion
    }
}

/*
 * Keeps the latest plan text from a service response, a SHA-256 code of it and a state, and raises
 * TermPlanChanged whenever the text is set through PlanData. UpdateTermPlan reads the response's
 * Result attribute and replaces the plan only when the code of the new content differs from the
 * stored one.
 */
using System;
using System.Xml.Linq;
using taltanor;
using myDataTypeDefi;
using taltanor.Security;

namespace taltanor.CP.app
{
    /// <summary>
    /// 彩种计划方案管理类
    /// </summary>
    public class LotteryTermPlanManager
    {
        private string _planData = "";
        /// <summary>
        /// 获取方案数据
        /// </summary>
        public string PlanData
        {
            get { return _planData; }
            // Setting the property raises TermPlanChanged even for an unchanged value;
            // ResetTermPlan writes the field directly, so a reset raises no event.
            private set
            {
                _planData = value;
                if (TermPlanChanged != null) TermPlanChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// 获取方案数据的效验码
        /// </summary>
        public string PDHCode { get; private set; }

        /// <summary>
        /// 获取当前计划方案的状态
        /// </summary>
        public TermPlanState State { get; private set; }

        /// <summary>
        /// 表示计划方案发生更改时触发的事件
        /// </summary>
        public event EventHandler TermPlanChanged;

        /// <summary>
        /// 重置计划方案
        /// </summary>
        public void ResetTermPlan()
        {
            State = TermPlanState.Uninitialized;
            _planData = "";
            PDHCode = "";
        }

        /// <summary>
        /// 更新计划方案
        /// </summary>
        /// <param name="planDataXml">以XML表示的计划方案数据</param>
        public void UpdateTermPlan(XElement planDataXml)
        {
            if (string.IsNullOrWhiteSpace(CoreApp.Current.CurrentClient.ServiceParent)) return;
            string result = planDataXml.Attribute("Result").Value;
            // Result 0 keeps the current plan and marks the state normal; any value other than 0
            // or 1 stores the raw text and clears PDHCode, so the next successful response always
            // counts as a change.
            if (result == "0") { State = TermPlanState.Norm; return; }
            else if (result != "1") { PDHCode = ""; PlanData = planDataXml.Value; State = TermPlanState.Error; return; }
            string newPDHCode = Cryptography.EncryptSHA256(planDataXml.Value);
            if (newPDHCode != PDHCode) 
            {
                // The sound plays only when a plan was already present, so the first plan after a
                // reset arrives silently.
                if (!string.IsNullOrWhiteSpace(PlanData)) CoreApp.Current.PlayDingdongSound();
                PDHCode = newPDHCode;
                PlanData = planDataXml.Value.GetBase64StringSource();
            }
            State = TermPlanState.Norm;
        }
    }
}

/*
 * Tracks the cloud plan the current client follows: the plan name and title are cached and
 * persisted as attributes of the LotteryCloudPlanManager settings node, while the plan data, its
 * hash code and the state live only in memory. Server replies come in through UpdateCloudPlan,
 * which picks a state from the Result attribute and, when the payload changed, stores new data and
 * raises CloudPlanChanged through the PlanData setter. SetNewCloudPlan and ResetCloudPlan clear
 * the data fields directly, so neither raises the event.
 */
using System.Text;
using System.Xml.Linq;
using System;
using myDataTypeDefi;
using taltanor.Security;

namespace taltanor.CP.app
{
    public class LotteryCloudPlanManager
    {
        const string NODENAME = "LotteryCloudPlanManager";

        public string PlanName
        {
            get
            {
                // A null cache means not yet read; the settings read defaults to "", which is
                // non-null, so the lookup runs once per instance.
                if (_planName == null)
                    _planName = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue<string>("PlanName", "", NODENAME);
                return _planName;
            }
            private set
            {
                // Writes to the settings only when the value changes.
                if (_planName == value) return;
                _planName = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("PlanName", value, NODENAME);
            }
        }
        private string _planName;
        public string PlanTitle
        {
            get
            {
                if (_planTitle == null)
                    _planTitle = CoreApp.Current.CurrentClient.UserLotterySettings.GetAttributeValue<string>("PlanTitle", "", NODENAME);
                return _planTitle;
            }
            private set
            {
                if (_planTitle == value) return;
                _planTitle = value;
                CoreApp.Current.CurrentClient.UserLotterySettings.SetAttributeValue("PlanTitle", value, NODENAME);
            }
        }
        private string _planTitle;
        public string PlanData
        {
            get
            {
                return _planData;
            }
            private set
            {
                _planData = value;
                // Raised on every assignment, even when the new value equals the old one.
                if (CloudPlanChanged != null) CloudPlanChanged(this, new EventArgs());
            }
        }
        string _planData = "";
        /// <summary>
        /// 方案数据哈希编码
        /// </summary>
        public string PDHCode { get; private set; }
        public CloudPlanState State { get; private set; }
        public event EventHandler CloudPlanChanged;

        public void SetNewCloudPlan(string planName)
        {
            PlanName = planName;
            PlanTitle = "";
            _planData = "";
            // Clearing PDHCode makes the next Result "1" reply count as changed, whatever its
            // hash.
            PDHCode = "";
        }
        public void ResetCloudPlan()
        {
            State = CloudPlanState.Uninitialized;
            _planData = "";
            PDHCode = "";
        }
        public void UpdateCloudPlan(XElement planDataXml)
        {
            // While a plan name is set, a reply for another plan is ignored; with a blank name the
            // reply's plan is adopted. planDataXml must carry PlanName and Result attributes.
            if (!string.IsNullOrWhiteSpace(PlanName) && PlanName != planDataXml.Attribute("PlanName").Value) return;

            PlanName = planDataXml.Attribute("PlanName").Value;
            var diggUserSettingXml = planDataXml.Element("UserDiggInfo");
            if (diggUserSettingXml != null)
            {
                var diggInfo = new UserDiggInfo();
                diggInfo.LoadXml(diggUserSettingXml);
                PlanTitle = string.IsNullOrWhiteSpace(diggInfo.Title) ? diggInfo.UserName + "-" + CoreApp.Current.CurrentLotteryInfo.Name : diggInfo.Title;
            }
            else
            {
                PlanTitle = "";
            }
            var resultStr = planDataXml.Attribute("Result").Value;
            // Result "0" only marks the state normal and keeps the data already held.
            if (resultStr == "0")
                State = CloudPlanState.Norm;
            else if (resultStr == "4")
            {
                PDHCode = "";
                PlanData = planDataXml.Value;
                State = CloudPlanState.Unauthorized;
            }
            else if (resultStr != "1")
            {
                PDHCode = "";
                PlanData = planDataXml.Value;
                State = CloudPlanState.Error;
            }
            else
            {
                // Example: after SetNewCloudPlan, PDHCode is "" so the first reply differs;
                // PlanData is still empty, so no sound plays, and the hash and data are stored. An
                // identical later reply matches the hash, leaves PlanData alone and fires no
                // event; a different one plays the sound first.
                var pdh = Cryptography.EncryptSHA256(planDataXml.Value);
                if (pdh != PDHCode)
                {
                    if (!String.IsNullOrWhiteSpace(PlanData))
                        CoreApp.Current.PlayDingdongSound();
                    PDHCode = pdh;
                    PlanData = StringFormat.GetBase64StringSource(planDataXml.Value, (Encoding)null);
                }
                State = CloudPlanState.Norm;
            }
        }
    }
}

/*
 * Holds bindable state for a plan details view: a selected plan entry (PlanData), a string
 * (NumStr) and a cached list of plan entries. Each one raises a change notification when replaced.
 */
namespace taltanor.ViewModels
{
    using taltanor.Models;
    using System.Collections.Generic;

    public class PlanDetailsVModel : ModelBase
    {
        private List<PlanVerificationModel> cachePlanDatas;
        private string numStr;
        private PlanVerificationModel planData;

        public List<PlanVerificationModel> CachePlanDatas
        {
            get
            {
                // The list is created empty on first read, so callers can add to it without a null
                // check. List<T> raises no collection-change events, so bound views refresh only
                // when the list itself is replaced.
                return this.cachePlanDatas ?? (this.cachePlanDatas = new List<PlanVerificationModel>());
            }
            set
            {
                this.cachePlanDatas = value;
                OnPropertyChanged("CachePlanDatas");
            }
        }

        public string NumStr
        {
            get
            {
                return this.numStr;
            }
            set
            {
                this.numStr = value;
                OnPropertyChanged("NumStr");
            }
        }

        public PlanVerificationModel PlanData
        {
            get
            {
                return this.planData;
            }
            set
            {
                this.planData = value;
                OnPropertyChanged("PlanData");
            }
        }
    }
}

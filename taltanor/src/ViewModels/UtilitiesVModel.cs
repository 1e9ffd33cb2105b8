/*
 * Holds the two calculator view models that the utilities view binds to. Replacing either one
 * through its setter raises a change notification, so the bindings switch to the new instance.
 */
using taltanor.Models;

namespace taltanor.ViewModels
{
    /// <summary>
    /// 实用工具：倍投计算与概率计算
    /// </summary>
    public class UtilitiesVModel : ModelBase
    {
        #region 属性
        /// <summary>
        /// Field initializers create both instances, so the getters return objects from the start.
        /// </summary>
        private DoublingVModel doublingVModel = new DoublingVModel();
        private ProbabilityVModel probabilityVModel = new ProbabilityVModel();
        #endregion

        #region 公共属性
        /// <summary>
        /// 倍投计算VModel
        /// </summary>
        public DoublingVModel DoublingVModel
        {
            get { return doublingVModel; }
            set
            {
                doublingVModel = value;
                OnPropertyChanged("DoublingVModel");
            }
        }

        /// <summary>
        /// 概率计算VModel
        /// </summary>
        public ProbabilityVModel ProbabilityVModel
        {
            get { return probabilityVModel; }
            set
            {
                probabilityVModel = value;
                OnPropertyChanged("ProbabilityVModel");
            }
        }
        #endregion
    }
}

using myDataTypeDefi;

namespace taltanor.Models
{
    /// <summary>
    /// 视图模型基类
    /// </summary>
    public class ModelBase : NotifyPropertyChangedBase
    {
        /// <summary>
        /// 触发属性改变事件
        /// </summary>
        /// <param name="propertyName">属性名</param>
        protected void OnPropertyChanged(string propertyName)
        {
            this.RaisePropertyChanged(propertyName);
        }
    }
}

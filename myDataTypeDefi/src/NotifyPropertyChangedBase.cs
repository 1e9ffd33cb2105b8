using System.ComponentModel;

namespace myDataTypeDefi
{
    /// <summary>
    /// 数据改变信号基类
    /// </summary>
    public class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        /// <summary>
        /// 数据改变时触发
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 触发数据改变事件。
        /// </summary>
        /// <param name="propertyName">改变数据的属性名</param>
        protected void RaisePropertyChanged(string propertyName)
        {
            //判断事件是否订阅
            if (this.PropertyChanged == null)
                return;
            //触发数据改变事件
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

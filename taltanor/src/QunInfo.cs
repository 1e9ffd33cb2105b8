/*
 * Holds one group's name and checked state, and raises a change notification through the base
 * class whenever either property is set, so bound list items refresh.
 */
using myDataTypeDefi;

namespace taltanor
{
    /// <summary>
    /// QQ/微信群
    /// </summary>
    public class QunInfo : NotifyPropertyChangedBase
    {
        private string _name;
        private bool _isCheck;

        /// <summary>
        /// The constructor writes the fields directly, so no change notification fires for the
        /// initial values.
        /// </summary>
        public QunInfo(string name, bool isCheck)
        {
            _name = name;
            _isCheck = isCheck;
        }

        /// <summary>
        /// 群名称
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; RaisePropertyChanged("Name"); }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsCheck
        {
            get { return _isCheck; }
            set { _isCheck = value; RaisePropertyChanged("IsCheck"); }
        }
    }
}

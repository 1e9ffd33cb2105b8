/*
 * Bindable data for a list entry: an item value, an icon path and its visibility, a description,
 * and a command with a flag for whether it can run. IListItemModel exposes only Header, read-only,
 * to code that needs no more.
 */
using System.Windows;
using System.Windows.Input;
using myDataTypeDefi;

namespace myThemes.DataModel
{
    /// <summary>
    /// 列表项数据接口
    /// </summary>
    public interface IListItemModel
    {
        /// <summary>
        /// 项数据
        /// </summary>
        object Header { get; }
    }

    /// <summary>
    /// 列表项数据：项数据、图标、说明和项命令
    /// </summary>
    public class ListItemModel : NotifyPropertyChangedBase, IListItemModel
    {
        private object _header;
        private string _icon;
        /// <summary>
        /// The icon starts Visible, and CanExecuteCommand starts true.
        /// </summary>
        private Visibility _iconVisibility = Visibility.Visible;
        private string _discription;
        private bool _canExecuteCommand = true;
        private ICommand _command;

        /// <summary>
        /// 项数据
        /// </summary>
        public object Header
        {
            get { return _header; }
            // Each setter stores the value and then calls RaisePropertyChanged with no equality
            // check, so assigning the same value still notifies.
            set { _header = value; RaisePropertyChanged("Header"); }
        }
        /// <summary>
        /// 图标路径
        /// </summary>
        public string Icon
        {
            get { return _icon; }
            set { _icon = value; RaisePropertyChanged("Icon"); }
        }
        /// <summary>
        /// 图标是否显示
        /// </summary>
        public Visibility IconVisibility
        {
            get { return _iconVisibility; }
            set { _iconVisibility = value; RaisePropertyChanged("IconVisibility"); }
        }
        /// <summary>
        /// 说明
        /// </summary>
        public string Discription
        {
            get { return _discription; }
            // The names passed to RaisePropertyChanged must match the property names, e.g.
            // "Discription", or bindings to them stop updating.
            set { _discription = value; RaisePropertyChanged("Discription"); }
        }
        /// <summary>
        /// 是否可执行项命令（决定命令按钮是否显示）
        /// </summary>
        public bool CanExecuteCommand
        {
            get { return _canExecuteCommand; }
            set { _canExecuteCommand = value; RaisePropertyChanged("CanExecuteCommand"); }
        }
        /// <summary>
        /// 项命令（参数为项本身）
        /// </summary>
        public ICommand Command
        {
            get { return _command; }
            set { _command = value; RaisePropertyChanged("Command"); }
        }
    }
}

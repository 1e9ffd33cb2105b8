/*
 * Holds a bindable play name and bonus amount. Each setter stores the value and raises
 * OnPropertyChanged with the property's name.
 */
namespace taltanor.Models
{
    /// <summary>
    /// 玩法奖金
    /// </summary>
    public class BonuModel : ModelBase
    {
        private string _name;
        private double _value;

        /// <summary>
        /// 玩法名称
        /// </summary>
        public string Name
        {
            get { return _name; }
            // The event is raised even when the new value equals the old one.
            set { _name = value; OnPropertyChanged("Name"); }
        }

        /// <summary>
        /// 奖金
        /// </summary>
        public double Value
        {
            get { return _value; }
            set { _value = value; OnPropertyChanged("Value"); }
        }
    }
}

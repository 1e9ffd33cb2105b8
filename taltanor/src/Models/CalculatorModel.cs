/*
 * Holds the bindable inputs and per-period results of a multiple-betting calculation, with no
 * calculation logic of its own. Every setter stores its value and raises OnPropertyChanged with
 * the property's exact name, so bound views update.
 */
namespace taltanor.Models
{
    /// <summary>
    /// 倍投计算的输入与每期结果
    /// </summary>
    public class CalculatorModel : ModelBase
    {
        /// <summary>
        /// Each backing field below belongs to one property. The name string in that property's
        /// setter must match the property name, or bindings are not notified.
        /// </summary>
        private int _periods;
        private double _singleBetBonus;
        private double _singleBetCost;
        /// <summary>
        /// ResponseRate and ResponseRateStr are stored separately; setting one does not update the
        /// other.
        /// </summary>
        private int _responseRate;
        private int _type;
        private double _fixedProfit;
        private int _betNumber;
        /// <summary>
        /// CumulativeInvestment is not recomputed from CurrentInvestment here; whatever fills the
        /// model must set both.
        /// </summary>
        private double _cumulativeInvestment;
        /// <summary>
        /// PlanMultiple is stored as an int, so any fractional multiple must be rounded before it
        /// is assigned.
        /// </summary>
        private int _planMultiple;
        private double _currentInvestment;
        private string _responseRateStr;

        /// <summary>
        /// 期数
        /// </summary>
        public int Periods { get { return _periods; } set { _periods = value; OnPropertyChanged("Periods"); } }
        /// <summary>
        /// 单注奖金
        /// </summary>
        public double SingleBetBonus { get { return _singleBetBonus; } set { _singleBetBonus = value; OnPropertyChanged("SingleBetBonus"); } }
        /// <summary>
        /// 单注成本
        /// </summary>
        public double SingleBetCost { get { return _singleBetCost; } set { _singleBetCost = value; OnPropertyChanged("SingleBetCost"); } }
        /// <summary>
        /// 回报率
        /// </summary>
        public int ResponseRate { get { return _responseRate; } set { _responseRate = value; OnPropertyChanged("ResponseRate"); } }
        /// <summary>
        /// 计算方式
        /// </summary>
        public int Type { get { return _type; } set { _type = value; OnPropertyChanged("Type"); } }
        /// <summary>
        /// 固定利润
        /// </summary>
        public double FixedProfit { get { return _fixedProfit; } set { _fixedProfit = value; OnPropertyChanged("FixedProfit"); } }
        /// <summary>
        /// 注数
        /// </summary>
        public int BetNumber { get { return _betNumber; } set { _betNumber = value; OnPropertyChanged("BetNumber"); } }
        /// <summary>
        /// 累计投入
        /// </summary>
        public double CumulativeInvestment { get { return _cumulativeInvestment; } set { _cumulativeInvestment = value; OnPropertyChanged("CumulativeInvestment"); } }
        /// <summary>
        /// 计划倍数
        /// </summary>
        public int PlanMultiple { get { return _planMultiple; } set { _planMultiple = value; OnPropertyChanged("PlanMultiple"); } }
        /// <summary>
        /// 当期投入
        /// </summary>
        public double CurrentInvestment { get { return _currentInvestment; } set { _currentInvestment = value; OnPropertyChanged("CurrentInvestment"); } }
        /// <summary>
        /// 回报率文字
        /// </summary>
        public string ResponseRateStr { get { return _responseRateStr; } set { _responseRateStr = value; OnPropertyChanged("ResponseRateStr"); } }
    }
}

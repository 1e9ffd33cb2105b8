/*
 * Builds a multiple plan over a number of periods. For each period it finds the smallest multiple,
 * never lower than the previous period's, at which that period's bonus (multiple × single bet
 * bonus) minus everything staked so far meets a target. The target is a fixed amount in Guding
 * mode or a percentage of the stake in Huibao mode. Inputs come from CalculatorModel, and the
 * compute command picks the mode from GudingIsCheck. The rows replace DataSource as a new
 * collection, and both modes stop early once the cumulative stake would reach 1,000,000.
 */
namespace taltanor.ViewModels
{
    using taltanor.Models;
    using taltanor.myThemes;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public class DoublingVModel : ModelBase
    {
        private ObservableCollection<CalculatorModel> _DataSource;
        private bool _GudingIsCheck = true;
        private bool _HuibaoIsCheck;
        private RelayCommand computeCommand;
        private CalculatorModel calculatorModel = new CalculatorModel();

        public DoublingVModel()
        {
            this.CalculatorModel.Periods = 10;
            this.CalculatorModel.SingleBetBonus = 97.0;
            this.CalculatorModel.SingleBetCost = 0.1;
            this.CalculatorModel.ResponseRate = 10;
            this.CalculatorModel.Type = 1;
            this.CalculatorModel.FixedProfit = 100.0;
            this.CalculatorModel.BetNumber = 100;
        }

        private void GudingDeal()
        {
            List<CalculatorModel> list = new List<CalculatorModel>();
            int periods = this.CalculatorModel.Periods;
            int betNumber = this.CalculatorModel.BetNumber;
            double singleBetCost = this.CalculatorModel.SingleBetCost;
            double singleBetBonus = this.CalculatorModel.SingleBetBonus;
            // Convert.ToInt32 rounds to the nearest whole number, with ties going to the even one,
            // so a target of 100.5 is compared as 100.
            int fixedProfit = Convert.ToInt32(this.CalculatorModel.FixedProfit);
            // Kept outside the period loop, so each period starts searching from the previous
            // period's multiple and the plan's multiples never decrease.
            int multiple = 1;
            bool limitReached = false;
            for (int i = 0; i < periods; i++)
            {
                double response = -1.0;
                double previousInvestment = 0.0;
                if (list.Count > 0)
                {
                    previousInvestment = list[list.Count - 1].CumulativeInvestment;
                }
                // Worked example with the defaults (bet number 100, cost 0.1, bonus 97, target
                // 100). Period 1 tries multiple 1: stake 10, 97 − 10 = 87, too low. Multiple 2
                // gives stake 20 and 194 − 20 = 174, so period 1 uses 2. Period 2 starts at 2 with
                // a prior stake of 20: 194 − 40 = 154 passes, so it stays at 2.
                while (response < fixedProfit)
                {
                    double totalInvestment = previousInvestment + ((multiple * singleBetCost) * betNumber);
                    // When raising a positive-cost multiple can never reach the target, this cap
                    // is what ends the loop. The flag then ends the period loop too, leaving fewer
                    // rows than Periods.
                    if (totalInvestment >= 1000000.0)
                    {
                        limitReached = true;
                        break;
                    }
                    response = ((multiple * singleBetBonus) * 1.0) - totalInvestment;
                    if (response < fixedProfit)
                    {
                        multiple++;
                    }
                }
                if (limitReached)
                {
                    break;
                }
                // The row recomputes the figures for the accepted multiple. Its
                // CumulativeInvestment is what the next period reads as its prior stake.
                CalculatorModel item = new CalculatorModel();
                item.Periods = i + 1;
                item.PlanMultiple = multiple;
                item.CurrentInvestment = (multiple * singleBetCost) * betNumber;
                item.CumulativeInvestment = previousInvestment + ((multiple * singleBetCost) * betNumber);
                item.SingleBetBonus = multiple * singleBetBonus;
                item.FixedProfit = (multiple * singleBetBonus) - (previousInvestment + ((multiple * singleBetCost) * betNumber));
                // The return is shown as a percentage of the cumulative stake in fixed-point
                // format. With the period 1 figures above, 174 / 20 × 100 gives 870.00%.
                item.ResponseRateStr = string.Format("{0:F}", (((multiple * singleBetBonus) - (previousInvestment + ((multiple * singleBetCost) * betNumber))) / (previousInvestment + ((multiple * singleBetCost) * betNumber))) * 100.0) + "%";
                list.Add(item);
            }
            // An info message appears when no period fits under the cap or more than 80 periods
            // were asked for. The computed rows are still published below either way.
            if ((list.Count == 0) || (periods > 80))
            {
                CSMessageBox.Show("当前计划不适用于投资", "消息", null, CSMesType.Info, CSMesButtons.Ok);
            }
            this.DataSource = new ObservableCollection<CalculatorModel>(list);
        }

        private void HuibaoDeal()
        {
            List<CalculatorModel> list = new List<CalculatorModel>();
            int periods = this.CalculatorModel.Periods;
            int betNumber = this.CalculatorModel.BetNumber;
            double singleBetCost = this.CalculatorModel.SingleBetCost;
            double singleBetBonus = this.CalculatorModel.SingleBetBonus;
            int responseRate = this.CalculatorModel.ResponseRate;
            int multiple = 1;
            bool limitReached = false;
            for (int i = 0; i < periods; i++)
            {
                double response = -1.0;
                double previousInvestment = 0.0;
                if (list.Count > 0)
                {
                    previousInvestment = list[list.Count - 1].CumulativeInvestment;
                }
                // Same search as the fixed mode, but the test is on percentage return. With the
                // defaults and rate 10, period 1 keeps multiple 1: stake 10, (97 − 10) / 10 × 100
                // = 870. Period 2 also keeps 1: stake 20, giving 385.
                while (response < responseRate)
                {
                    double totalInvestment = previousInvestment + ((multiple * singleBetCost) * betNumber);
                    if (totalInvestment >= 1000000.0)
                    {
                        limitReached = true;
                        break;
                    }
                    response = (((multiple * singleBetBonus) - totalInvestment) / totalInvestment) * 100.0;
                    if (response < responseRate)
                    {
                        multiple++;
                    }
                }
                if (limitReached)
                {
                    break;
                }
                CalculatorModel item = new CalculatorModel();
                item.Periods = i + 1;
                item.PlanMultiple = multiple;
                item.CurrentInvestment = (multiple * singleBetCost) * betNumber;
                item.CumulativeInvestment = previousInvestment + ((multiple * singleBetCost) * betNumber);
                item.SingleBetBonus = multiple * singleBetBonus;
                item.FixedProfit = (multiple * singleBetBonus) - (previousInvestment + ((multiple * singleBetCost) * betNumber));
                item.ResponseRateStr = string.Format("{0:F}", (((multiple * singleBetBonus) - (previousInvestment + ((multiple * singleBetCost) * betNumber))) / (previousInvestment + ((multiple * singleBetCost) * betNumber))) * 100.0) + "%";
                list.Add(item);
            }
            if ((list.Count == 0) || (periods > 80))
            {
                CSMessageBox.Show("当前计划不适用于投资", "消息", null, CSMesType.Info, CSMesButtons.Ok);
            }
            this.DataSource = new ObservableCollection<CalculatorModel>(list);
        }

        /// <summary>
        /// Only GudingIsCheck is consulted, so whenever it is false, including when neither box is
        /// checked, the percentage mode runs.
        /// </summary>
        private void OnComputeCommand()
        {
            if (this.GudingIsCheck)
            {
                this.GudingDeal();
            }
            else
            {
                this.HuibaoDeal();
            }
        }

        public CalculatorModel CalculatorModel
        {
            get
            {
                return this.calculatorModel;
            }
            set
            {
                this.calculatorModel = value;
                OnPropertyChanged("CalculatorModel");
            }
        }

        public RelayCommand ComputeCommand
        {
            get
            {
                return this.computeCommand ?? (this.computeCommand = new RelayCommand(new Action(this.OnComputeCommand)));
            }
            set
            {
                this.computeCommand = value;
            }
        }

        public ObservableCollection<CalculatorModel> DataSource
        {
            get
            {
                // Before the first computation this returns a lazily created empty collection, so
                // the getter never yields null. Computations replace the collection rather than
                // editing it.
                return this._DataSource ?? (this._DataSource = new ObservableCollection<CalculatorModel>());
            }
            set
            {
                this._DataSource = value;
                OnPropertyChanged("DataSource");
            }
        }

        public bool GudingIsCheck
        {
            get
            {
                return this._GudingIsCheck;
            }
            // Checking one mode unchecks the other, but unchecking one does not check the other.
            // The mutual setter calls stop because only a true value triggers them.
            set
            {
                this._GudingIsCheck = value;
                if (this._GudingIsCheck)
                {
                    this.HuibaoIsCheck = false;
                }
                OnPropertyChanged("GudingIsCheck");
            }
        }

        public bool HuibaoIsCheck
        {
            get
            {
                return this._HuibaoIsCheck;
            }
            set
            {
                this._HuibaoIsCheck = value;
                if (this._HuibaoIsCheck)
                {
                    this.GudingIsCheck = false;
                }
                OnPropertyChanged("HuibaoIsCheck");
            }
        }
    }
}

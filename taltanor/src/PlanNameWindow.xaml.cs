/*
 * Lists every data plan by name, sorted with PlanComparer.Default, next to a mapped name taken
 * from the plan formatting manager, and lets the user edit those names in a grid. On OK the rows
 * with a non-blank mapped name are joined with ";" and written back to PlanMapNamesData. Cancel
 * writes nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using myDataTypeDefi;
using taltanor.CP.app;
using taltanor.CP.core;
using taltanor.myThemes;

namespace taltanor
{
    /// <summary>
    /// PlanNameWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PlanNameWindow : CSWindow
    {
        public List<PlanNameMap> Data { get; private set; }

        public PlanNameWindow()
        {
            InitializeComponent();

            Dictionary<string, string> mapNames = LotteryApp.CurApp.CurClient.PlanQunFaFormatManager.GetPlanMapNames();
            List<IDataPlan> plans = LotteryApp.CurApp.CurClient.NormManager.GetDataPlanList();

            //名称排序
            Data = plans.OrderBy(y => y, PlanComparer.Default).Select(x => new PlanNameMap(x.Name, "")).ToList();

            // A plan with no entry in the stored mapping keeps the empty mapped name set above, so
            // OK leaves it out again unless the user types a name.
            foreach (var item in Data)
            {
                if (mapNames.ContainsKey(item.Name))
                {
                    item.MapName = mapNames[item.Name];
                }
            }

            this.Loaded += new RoutedEventHandler(DataViewWindow_Loaded);
        }

        private void DataViewWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataGrid_Main.ItemsSource = Data;
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            // Whitespace-only names count as blank, so clearing a cell drops that plan from the
            // saved mapping.
            var r = Data.Where(x => !string.IsNullOrWhiteSpace(x.MapName)).ToSplitString(";");

            LotteryApp.CurApp.CurClient.PlanQunFaFormatManager.PlanMapNamesData = r;

            DialogResult = true;
        }
    }
}

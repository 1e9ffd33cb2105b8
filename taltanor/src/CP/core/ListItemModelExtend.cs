/*
 * Adds a second ICommand property, Command2, to the themed list item model.
 */
using myThemes.DataModel;
using System.Windows.Input;

namespace taltanor.CP.core
{
    public class ListItemModelExtend : ListItemModel
    {
        public ICommand Command2 { get; set; }
    }
}

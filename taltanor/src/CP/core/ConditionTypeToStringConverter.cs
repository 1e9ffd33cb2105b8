/*
 * WPF binding converter between ConditionType and its display label: Include shows "定码", and every
 * other value shows "杀码".
 */
using System;
using System.Windows.Data;

namespace taltanor.CP.core
{
    public class ConditionTypeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The cast throws if value is null or not a ConditionType.
            ConditionType type = (ConditionType)value;
            if (type == ConditionType.Include)
            {
                return "定码";
            }
            else
            {
                return "杀码";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the exact string "定码" maps back to Include; any other text, or a value that is
            // not a string, becomes Exclude.
            string type = value as string;
            if (type == "定码")
            {
                return ConditionType.Include;
            }
            else
            {
                return ConditionType.Exclude;
            }
        }
    }
}

// Stand-in for the maker's UI control library: the converter MediumFontSize. Written from its callers in src/.
using System;
using System.Globalization;
using System.Windows.Data;

namespace MetroIntelGenericUIFramework.Common
{
    /// <summary>
    /// Turns the width and height of a container into a medium font size (12 to 20).
    /// </summary>
    public class MediumFontSize : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double width = values[0] is double ? (double)values[0] : 0;
            double height = values[1] is double ? (double)values[1] : 0;
            return Math.Max(12.0, Math.Min(20.0, Math.Min(width / 30, height / 2)));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

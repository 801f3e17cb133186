// Stand-in for the maker's helpers library (namespace Helpers), which no package registry serves:
// converts between a length and a percent of it.
using System;
using System.Globalization;
using System.Windows.Data;

namespace Helpers
{
    /// <summary>
    /// Convert gives the part of the length value that the percent parameter names; ConvertBack
    /// gives the percent of the total value that the part parameter is. The parameter may be a
    /// number or a string in the given culture.
    /// </summary>
    public class PercentageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToDouble(value, culture) * System.Convert.ToDouble(parameter, culture) / 100;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToDouble(parameter, culture) / System.Convert.ToDouble(value, culture) * 100;
        }
    }
}

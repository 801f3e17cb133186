// Stand-in for the maker's extensions library (VisuPress.Extensions), which no package registry
// serves: the percent difference and the signed number text that CompareModel shows.
using System.Globalization;

namespace VisuPress.Extensions
{
    public static class MathExtension
    {
        /// <summary>
        /// The change from reference to value in percent of reference.
        /// </summary>
        public static float PercDiff(float reference, float value)
        {
            return (value - reference) / reference * 100;
        }

        /// <summary>
        /// The value with the given decimals and an explicit sign, "+3.5" or "-1.2"; zero has none.
        /// </summary>
        public static string ToSignedString(this float value, int decimals)
        {
            string strValue = value.ToString("F" + decimals, CultureInfo.CurrentCulture);
            if (value > 0)
            {
                return CultureInfo.CurrentCulture.NumberFormat.PositiveSign + strValue;
            }
            return strValue;
        }
    }
}

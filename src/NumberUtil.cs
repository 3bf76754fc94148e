using System.Globalization;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Utility class holding static functions to read numbers.
    /// </summary>
    public static class NumberUtil
    {
        /// <summary>
        /// The value of a number written with a point or a comma as decimal separator, as a
        /// boxed double; text that is no number gives 0.
        /// </summary>
        public static object ConverToDouble(string sValue)
        {
            double dValue;
            double.TryParse(sValue.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out dValue);
            return dValue;
        }
    }
}

/*
 * Parses strings into doubles and WPF brush, thickness, grid length and font weight values. It
 * also formats radian angles as decimal degrees or degree:minute:second text, and converts Celsius
 * to Fahrenheit. Every parser and formatter uses one static NumberFormatInfo cloned from en-US;
 * the NumberFormat property hands that instance out directly, and its setter overwrites only the
 * decimal separator and NaN symbol. RadiansToDegree writes its precision and an empty NaN symbol
 * into that same instance and passes it on to DegreeToDegMinSec, so those settings stay in effect
 * for every later caller. Conversions that can throw log the message and return a fixed fallback.
 */
using NetUtility;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Converters;
using WPFApplication.Template;
using WPFApplication.View;
using WPFApplication.ViewModel;
using static CynoTia.Utility.Managed;
using System.ComponentModel;
using System.Xml.Serialization;
using DSMetrology = Managed.Metrology;

namespace WPFApplication.Utility
{
    /// <summary>
    /// A utility class to convert between different types.
    /// </summary>
    public static class TypeConverter
    {
        /// <summary>
        /// A logger.
        /// </summary>
        private static Logger Log = new Logger(typeof(TypeConverter));

        /// <summary>
        /// The culture info.
        /// </summary>
        private static CultureInfo CultureInfo = new CultureInfo("en-US");

        /// <summary>
        /// The number format info.
        /// </summary>
        private static NumberFormatInfo NumberFormatInfo = (NumberFormatInfo)CultureInfo.NumberFormat.Clone();

        /// <summary>
        /// Gets and sets the number format override.
        /// </summary>
        public static NumberFormatInfo NumberFormat
        {
            get
            {
                // Returns the shared instance itself, so a caller that changes it changes parsing
                // and formatting for the whole class.
                return NumberFormatInfo;
            }
            set
            {
                // The incoming value is cloned and only two fields are copied, so the shared
                // instance keeps its en-US group separator and other settings; a null value throws
                // here.
                NumberFormatInfo numberFormatInfo = (NumberFormatInfo)value.Clone();
                NumberFormatInfo.NumberDecimalSeparator = numberFormatInfo.NumberDecimalSeparator;
                NumberFormatInfo.NaNSymbol = numberFormatInfo.NaNSymbol;
            }
        }

        /// <summary>
        /// Creates a solid color brush from the hex string value.
        /// </summary>
        /// <param name="hexString">The hex string value.</param>
        /// <returns>A <see cref="System.Windows.Media.SolidColorBrush"/>.</returns>
        public static SolidColorBrush ToSolidColorBrush(string hexString)
        {
            try
            {
                // An unparsable string makes the converter throw; the catch logs it and returns
                // purple, so a bad colour shows on screen instead of the exception propagating.
                return (SolidColorBrush)(new BrushConverter().ConvertFrom(hexString));
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
                return System.Windows.Media.Brushes.Purple;
            }
        }

        /// <summary>
        /// Converts a string to a double.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static double ToDouble(string value)
        {
            double doubleValue;
            // NumberStyles.Number accepts surrounding whitespace, a leading or trailing sign,
            // group separators and a decimal point but no exponent, so with en-US settings
            // "1,234.5" gives 1234.5 while "1e3", null or empty text gives NaN.
            if (!double.TryParse(value, NumberStyles.Number, NumberFormatInfo, out doubleValue))
            {
                return double.NaN;
            }
            return doubleValue;
        }

        /// <summary>
        /// Converts a string to a <see cref="System.Windows.Thickness"/>.
        /// </summary>
        /// <param name="value">A string representing the thickness.</param>
        /// <returns>A thickness.</returns>
        public static Thickness ToThickness(string value)
        {
            Thickness thickness = new Thickness();
            // Commas and spaces both split, with empty entries dropped, so "1, 2,3 4" yields four
            // tokens.
            string[] tokens = value.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            double d;
            // One token sets all four sides and exactly four set left, top, right and bottom; any
            // other count, or any token that fails to parse, leaves the default Thickness of
            // zeros.
            if (tokens.Count() == 1)
            {
                if (double.TryParse(tokens[0], NumberStyles.Number, NumberFormatInfo, out d))
                {
                    thickness = new Thickness(d);
                }
            }
            else
            {
                double left, top, right, bottom;
                if (tokens.Count() == 4 &&
                    double.TryParse(tokens[0], NumberStyles.Number, NumberFormatInfo, out left) &&
                    double.TryParse(tokens[1], NumberStyles.Number, NumberFormatInfo, out top) &&
                    double.TryParse(tokens[2], NumberStyles.Number, NumberFormatInfo, out right) &&
                    double.TryParse(tokens[3], NumberStyles.Number, NumberFormatInfo, out bottom))
                {
                    thickness = new Thickness(left, top, right, bottom);
                }
            }
            return thickness;
        }

        /// <summary>
        /// Converts the string to a grid length.
        /// </summary>
        /// <param name="value">The string value.</param>
        /// <returns>A grid length.</returns>
        public static IList<GridLength> ToGridLength(string value)
        {
            IList<GridLength> gridLengths = new List<GridLength>();
            // Tokens that match none of the branches below are dropped silently, so the list can
            // be shorter than the input; "Auto, 2*, 100, *" gives Auto, 2 star, 100 pixels and 1
            // star.
            string[] strGridLengths = value.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            double d;
            string strValue;
            foreach (string item in strGridLengths)
            {
                strValue = item.Trim();
                // Matching is exact and case-sensitive, so "auto" falls through every branch and
                // is dropped.
                if (strValue.Equals("*"))
                {
                    gridLengths.Add(new GridLength(1.0, GridUnitType.Star));
                }
                else if (strValue.Equals("Auto"))
                {
                    gridLengths.Add(GridLength.Auto);
                }
                else if (double.TryParse(strValue, NumberStyles.Number, NumberFormatInfo, out d))
                {
                    gridLengths.Add(new GridLength(d));
                }
                else if (strValue.Contains('*'))
                {
                    // Trim removes stars from both ends, so "*2" also becomes 2 star, while "2*3"
                    // fails to parse and is dropped; plain numbers never reach here because the
                    // parse above succeeds first.
                    if (double.TryParse(strValue.Trim(new char[] { '*' }), NumberStyles.Number, NumberFormatInfo, out d))
                    {
                        gridLengths.Add(new GridLength(d, GridUnitType.Star));
                    }
                }
            }
            return gridLengths;
        }

        /// <summary>
        /// Creates a font weight from the string value.
        /// </summary>
        /// <param name="value">The string value.</param>
        /// <returns>A <see cref="System.Windows.FontWeight"/>.</returns>
        public static FontWeight ToFontWeight(string value)
        {
            try
            {
                // An unknown weight name makes the converter throw; the fallback is Normal.
                return (FontWeight)(new FontWeightConverter().ConvertFromString(value));
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
                return System.Windows.FontWeights.Normal;
            }
        }

        /// <summary>
        /// Converts an angle in radians to an angle in degrees.
        /// </summary>
        /// <param name="radians">The radians.</param>
        /// <param name="angleUnits">The angle units.</param>
        /// <param name="precision">The precision.</param>
        /// <returns>A string.</returns>
        public static string RadiansToDegree(double radians, AngleUnits angleUnits, int precision)
        {
            // This is a reference to the shared instance, not a copy, so the precision and empty
            // NaN symbol set here remain for later users of NumberFormat.
            NumberFormatInfo numberFormatInfo = NumberFormatInfo;
            numberFormatInfo.NumberDecimalDigits = precision;
            numberFormatInfo.NaNSymbol = string.Empty;
            string degree = string.Empty;
            // Formatting NaN prints the NaN symbol that was just set to empty, so a NaN angle
            // yields an empty string.
            if (double.IsNaN(radians))
            {
                degree = radians.ToString("N", numberFormatInfo);
            }
            else
            {
                double value = RadiansToDegree(radians);
                // A single wrap step keeps inputs within one extra turn between -180 and 180
                // inclusive: 270 becomes -90 and 540 becomes 180, but 600 stays 240.
                if (value < -180.0)
                {
                    value += 360.0;
                }
                else if (value > 180.0)
                {
                    value -= 360.0;
                }
                // An angle unit other than these two leaves the result empty.
                switch (angleUnits)
                {
                    case AngleUnits.DecDeg:
                        degree = value.ToString("N", numberFormatInfo);
                        break;
                    case AngleUnits.DegMinSec:
                        degree = DegreeToDegMinSec(value, numberFormatInfo);
                        break;
                }
            }
            return degree;
        }

        /// <summary>
        /// Converts a degree value into a degree, minute, second string.
        /// </summary>
        /// <param name="degree">The degree.</param>
        /// <param name="numberFormatInfo">The number format info.</param>
        /// <returns>A string.</returns>
        public static string DegreeToDegMinSec(double degree, NumberFormatInfo numberFormatInfo)
        {
            // Works on the magnitude and re-adds a minus sign below, so -10.5 splits into the same
            // parts as 10.5.
            double value = Math.Abs(degree);
            int degrees = (int)Math.Floor(value);
            value = (value - degrees) * parts_per_mm_ss;
            int minutes = (int)Math.Floor(value);
            value = (value - minutes) * parts_per_mm_ss;
            int seconds = (int)Math.Floor(value);
            double seconds_diff = value - seconds;
            // A seconds fraction that rounds to 1 at the shown precision is carried into seconds,
            // minutes and degrees; without this, a fraction of 0.997 at two digits after 59 whole
            // seconds would print 59.00 instead of rolling over to the next minute. Math.Round
            // uses banker's rounding, so at zero digits only fractions above one half carry.
            if (Math.Round(seconds_diff, numberFormatInfo.NumberDecimalDigits) == 1.0)
            {
                seconds_diff = 0.0;
                seconds++;
                if (seconds >= 60)
                {
                    seconds = 0;
                    minutes++;
                    if (minutes >= 60)
                    {
                        minutes = 0;
                        degrees++;
                    }
                }
            }
            StringBuilder stringBuilder = new StringBuilder();
            if (degree < 0.0)
            {
                stringBuilder.Append("-");
            }
            // Minutes and seconds are zero-padded to two digits while degrees are not, giving for
            // example 5:03:07.
            stringBuilder.Append(degrees).Append(":").Append(minutes.ToString("D2")).Append(":").Append(seconds.ToString("D2"));
            if (numberFormatInfo.NumberDecimalDigits > 0)
            {
                // The fraction formats as "0.xx", and keeping the text from the decimal separator
                // onward appends just ".xx"; the digit check above guarantees a separator is
                // present.
                string seconds_diff_str = seconds_diff.ToString("N", numberFormatInfo);
                stringBuilder.Append(seconds_diff_str.Substring(seconds_diff_str.IndexOf(numberFormatInfo.NumberDecimalSeparator, StringComparison.Ordinal)));
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Converts radians to degree.
        /// </summary>
        /// <param name="radians">The radians.</param>
        /// <returns>A double.</returns>
        public static double RadiansToDegree(double radians)
        {
            return radians * degrees_per_radian;
        }

        /// <summary>
        /// Converts Celsius to Fahrenheit.
        /// </summary>
        /// <param name="degrees">The Celsius degrees.</param>
        /// <returns>A double value.</returns>
        public static double CelsiusToFahrenheit(double degrees)
        {
            // 25 °C gives 77 °F, and 100 °C gives 212 °F.
            return degrees * (9.0 / 5.0) + 32.0;
        }
    }
}

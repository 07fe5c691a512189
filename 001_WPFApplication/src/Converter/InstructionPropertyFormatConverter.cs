using WPFApplication.ViewModel;
using static CynoTia.Utility.Managed;
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using DSMetrology = Managed.Metrology;

namespace WPFApplication.Converter
{
    /// <summary>
    /// A instruction property format converter.
    /// </summary>
    public class InstructionPropertyFormatConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts the value to another format.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Check to see if property vs overridden property
            if (values != null && values.Count() > 1 && values[1] is InstructionProperty)
            {
                // property
                InstructionProperty instructionProperty = (InstructionProperty)values[1];
                // A null value, or any other type with another property type, falls through to
                // the final return unchanged.
                if (values[0] is double)
                {
                    double value = (double)values[0];
                    if (double.IsNaN(value))
                    {
                        // NaN means there is no value, so it is shown as blank for every property
                        // type.
                        return string.Empty;
                    }
                    return FormatProperty(value, instructionProperty.Type, instructionProperty.Document, targetType);
                }
                else if (values[0] is DateTime &&
                    instructionProperty.Type == DSMetrology.PROPERTY_TYPE.PROP_TIME)
                {
                    // The timestamp is converted to local time for display.
                    return ((DateTime)values[0]).ToLocalTime();
                }
                else if (instructionProperty.Type == DSMetrology.PROPERTY_TYPE.PROP_TEXT ||
                    instructionProperty.Type == DSMetrology.PROPERTY_TYPE.PROP_STATION_NAME)
                {
                    return (string)values[0];
                }
            }

            return values[0];
        }

        /// <summary>
        /// Converts back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetTypes">The target types.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Editing back to the source is not supported, so nothing is written back.
            return new object[] { Binding.DoNothing };
        }

        /// <summary>
        /// Formats the property.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="property_type">The property type.</param>
        /// <param name="document">The document.</param>
        /// <param name="targetType">The target type.</param>
        /// <returns></returns>
        public static object FormatProperty(double value, DSMetrology.PROPERTY_TYPE property_type, IDocument document, Type targetType)
        {
            // Each branch returns text when the target is a string and a converted number
            // otherwise. Any property type not listed is treated as a length.
            switch (property_type)
            {
                case DSMetrology.PROPERTY_TYPE.PROP_NUMBER:
                    if (targetType == typeof(string))
                    {
                        return NumberToString(value, document);
                    }
                    return value;
                case DSMetrology.PROPERTY_TYPE.PROP_INTEGER:
                case DSMetrology.PROPERTY_TYPE.PROP_TOLERANCE:
                    if (targetType == typeof(string))
                    {
                        return NumberToIntegerString(value, document);
                    }
                    return value;
                case DSMetrology.PROPERTY_TYPE.PROP_ANGLE_2D:
                case DSMetrology.PROPERTY_TYPE.PROP_CONE_ANGLE:
                case DSMetrology.PROPERTY_TYPE.PROP_START_ANGLE:
                case DSMetrology.PROPERTY_TYPE.PROP_END_ANGLE:
                case DSMetrology.PROPERTY_TYPE.PROP_INCLUDED_ANGLE:
                    if (targetType == typeof(string))
                    {
                        return AngleToString(value, document);
                    }
                    return AngleInUnits(value, document);
                case DSMetrology.PROPERTY_TYPE.PROP_TEMPERATURE:
                    if (targetType == typeof(string))
                    {
                        return AmbientTemperatureToString(value, document);
                    }
                    return AmbientTemperatureInUnits(value, document);
                case DSMetrology.PROPERTY_TYPE.PROP_AREA:
                    if (targetType == typeof(string))
                    {
                        return AreaToString(value, document);
                    }
                    return AreaInUnits(value, document);
                case DSMetrology.PROPERTY_TYPE.PROP_VOLUME:
                    if (targetType == typeof(string))
                    {
                        return VolumeToString(value, document);
                    }
                    return VolumeInUnits(value, document);
                default:
                    if (targetType == typeof(string))
                    {
                        return LengthToString(value, document);
                    }
                    return LengthInUnits(value, document);
            }
        }
        
        /// <summary>
        /// Converts the angle value to a string.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="document">The document.</param>
        /// <returns>A string.</returns>
        public static string AngleToString(double value, IDocument document)
        {
            string strValue;
            if (document.AngleUnits == AngleUnits.DecDeg)
            {
                // The precision setting depends on the angle units: decimal degrees use
                // DecDegPrecision, and other units use DegMinSecPrecision.
                strValue = Utility.TypeConverter.RadiansToDegree(value, document.AngleUnits, document.DecDegPrecision);
            }
            else
            {
                strValue = Utility.TypeConverter.RadiansToDegree(value, document.AngleUnits, document.DegMinSecPrecision);
            }

            return strValue;
        }

        /// <summary>
        /// Converts the ambient temperature to a string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="document">The document.</param>
        /// <returns></returns>
        private static string AmbientTemperatureToString(double value, IDocument document)
        {
            if (document.TemperatureUnits == TemperatureUnits.Celsius)
            {
                // Celsius is shown with two decimals, and Fahrenheit below with one.
                return string.Format(Utility.TypeConverter.NumberFormat, "{0:F2}", value);
            }
            return string.Format(Utility.TypeConverter.NumberFormat, "{0:F1}", Utility.TypeConverter.CelsiusToFahrenheit(value));
        }

        /// <summary>
        /// Gets the unit conversion value.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns></returns>
        private static double GetConversion(IDocument document)
        {
            // The factor is applied to the stored value. For example, 0.0254 becomes 25.4 in
            // millimetres or 1 in inches. Any other unit keeps the stored value.
            switch (document.LengthUnits)
            {
                case LengthUnits.Metric:
                    return 1000.0;
                case LengthUnits.English:
                    return inches_per_meter;
            }
            return 1.0;
        }

        /// <summary>
        /// Gets the precision value.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns></returns>
        private static int GetPrecision(IDocument document)
        {
            switch (document.LengthUnits)
            {
                case LengthUnits.Metric:
                    return document.MillimeterPrecision;
                case LengthUnits.English:
                    return document.InchPrecision;
            }
            // -1 means there is no precision for the unit, and DoubleToString then returns the
            // default ToString output.
            return -1;
        }

        /// <summary>
        /// Converts the double value to a unit converted and precision formatted string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="conversion">The conversion.</param>
        /// <param name="precision">The precision.</param>
        /// <returns></returns>
        private static string DoubleToString(double value, double conversion, int precision)
        {
            if (conversion != 1.0)
            {
                value *= conversion;
            }
            if (precision < 0)
            {
                // This path uses the current culture, not the shared format, so its decimal
                // separator can differ.
                return value.ToString();
            }

            string strValue;
            // Above 1e10 scientific notation is used, with one fewer mantissa digit. For example,
            // precision 3 gives "e2" and 1.23e+010.
            if (Math.Abs(value) > 1e10)
            {
                if (precision > 0)
                {
                    precision--;
                }
                strValue = string.Format(Utility.TypeConverter.NumberFormat, new StringBuilder("{0:e").Append(precision.ToString()).Append("}").ToString(), value);
            }
            else
            {
                // At least one decimal is always shown in fixed format.
                if (precision < 1)
                {
                    precision = 1;
                }
                strValue = string.Format(Utility.TypeConverter.NumberFormat, new StringBuilder("{0:F").Append(precision.ToString()).Append("}").ToString(), value);
            }
            return strValue;
        }

        /// <summary>
        /// Converts the double value to a unit converted and precision formatted string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="conversion">The conversion.</param>
        /// <param name="precision">The precision.</param>
        /// <returns></returns>
        private static string DoubleToFixedString(double value, double conversion, int precision)
        {
            if (conversion != 1.0)
            {
                value *= conversion;
            }
            if (precision < 0)
            {
                return value.ToString();
            }
            // Unlike DoubleToString, this never switches to scientific notation, and it raises
            // precision 0 to 1.
            if (precision < 1)
            {
                precision = 1;
            }
            string strValue = string.Format(Utility.TypeConverter.NumberFormat, new StringBuilder("{0:F").Append(precision.ToString()).Append("}").ToString(), value);
            return strValue;
        }

        /// <summary>
        /// Converts the number to a precision formatted string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="document">The document.</param>
        /// <returns></returns>
        private static string NumberToString(double value, IDocument document)
        {
            int precision = GetPrecision(document);
            string strValue = DoubleToString(value, 1, precision);
            return strValue;
        }
        
        /// <summary>
        /// Converts the number to an integer string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="document">The document.</param>
        /// <returns></returns>
        private static string NumberToIntegerString(double value, IDocument document)
        {
            // The composite "{0}" gives the shortest round-trip form with the shared decimal
            // separator. The document is not used.
            string strValue = string.Format(Utility.TypeConverter.NumberFormat, "{0}", value);
            return strValue;
        }

        /// <summary>
        /// Converts the area to a unit converted and precision formatted string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="document">The document.</param>
        /// <returns></returns>
        private static string AreaToString(double value, IDocument document)
        {
            int precision = GetPrecision(document);
            double conversion = GetConversion(document);
            // Area scales by the square of the length factor. In millimetres that is 1e6, and one
            // fewer decimal is shown than for length.
            conversion *= conversion;
            if (precision > 0)
            {
                precision--;
            }
            string strValue = DoubleToFixedString(value, conversion, precision);
            return strValue;
        }
        
        /// <summary>
        /// Converts the volume to a unit converted and precision formatted string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="document">The document.</param>
        /// <returns></returns>
        private static string VolumeToString(double value, IDocument document)
        {
            int precision = GetPrecision(document);
            double conversion = GetConversion(document);
            // Volume scales by the cube of the factor. Two fewer decimals are shown, floored at 0,
            // and DoubleToFixedString then raises that to 1.
            conversion = conversion * conversion * conversion;
            if (precision > 0)
            {
                precision -= 2;
                if (precision < 0)
                {
                    precision = 0;
                }
            }
            string strValue = DoubleToFixedString(value, conversion, precision);
            return strValue;
        }
        
        /// <summary>
        /// Converts the length to a unit converted and precision formatted string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="document">The document.</param>
        /// <returns></returns>
        private static string LengthToString(double value, IDocument document)
        {
            int precision = GetPrecision(document);
            double conversion = GetConversion(document);
            return DoubleToFixedString(value, conversion, precision);
        }

        /// <summary>
        /// Converts the angle from radians to the document's units.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="document">The document.</param>
        /// <returns></returns>
        public static double AngleInUnits(double value, IDocument document)
        {
            // This always returns degrees, whatever the document's angle units.
            return value * 180.0 / Math.PI;
        }
        
        /// <summary>
        /// Converts the ambient temperature to the document's units.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="document">The document.</param>
        /// <returns></returns>
        private static double AmbientTemperatureInUnits(double value, IDocument document)
        {
            if (document.TemperatureUnits == TemperatureUnits.Celsius)
            {
                return value;
            }
            return Utility.TypeConverter.CelsiusToFahrenheit(value);
        }

        /// <summary>
        /// Converts a double from millimeters to the document's units.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="document">The document.</param>
        /// <returns></returns>
        private static double AreaInUnits(double value, IDocument document)
        {
            double conversion = 1.0;
            if (document.LengthUnits == LengthUnits.Metric)
            {
                conversion = 1000.0;
            }
            else if (document.LengthUnits == LengthUnits.English)
            {
                conversion = inches_per_meter;
            }

            // This matches the squared factor that AreaToString uses, so the numeric and text
            // forms agree.
            return value * conversion * conversion;
        }

        /// <summary>
        /// Converts a double from millimeters to the document's units.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="document">The document.</param>
        /// <returns></returns>
        private static double VolumeInUnits(double value, IDocument document)
        {
            double conversion = 1.0;
            if (document.LengthUnits == LengthUnits.Metric)
            {
                conversion = 1000.0;
            }
            else if (document.LengthUnits == LengthUnits.English)
            {
                conversion = inches_per_meter;
            }

            // This matches the cubed factor that VolumeToString uses.
            return value * conversion * conversion * conversion; 
        }

        /// <summary>
        /// Converts a double from millimeters to the document's units.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="document">The document.</param>
        /// <returns></returns>
        private static double LengthInUnits(double value, IDocument document)
        {
            if (document.LengthUnits == LengthUnits.Metric)
            {
                return value * 1000.0;
            }
            else if (document.LengthUnits == LengthUnits.English)
            {
                return value * inches_per_meter;
            }
            // Any unit other than millimetres or inches returns the stored value unchanged.
            return value;
        }
    }
}

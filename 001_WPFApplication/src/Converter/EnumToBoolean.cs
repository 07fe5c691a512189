using System;
using System.Globalization;
using System.Windows.Data;

namespace WPFApplication.Converter
{
    /// <summary>
    /// Converts an enum value to a bool for radio-button style bindings: true when the value's name
    /// equals the string parameter.
    /// </summary>
    public class EnumToBoolean : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString().Equals(parameter);
        } //end Convert

        /// <summary>
        /// Only a checked state writes back, the enum value the parameter names; unchecking returns
        /// Binding.DoNothing so the source keeps the value chosen by another button.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value.Equals(true))
                return Enum.Parse(targetType, parameter.ToString());
            return Binding.DoNothing;
        } //end ConvertBack
    } //end EnumToBoolean
} //end WPFApplication.Converter

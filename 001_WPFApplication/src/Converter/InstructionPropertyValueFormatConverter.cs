using WPFApplication.ViewModel;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using DSMetrology = Managed.Metrology;

namespace WPFApplication.Converter
{
    /// <summary>
    /// A instruction property value format converter.
    /// </summary>
    public class InstructionPropertyValueFormatConverter : IMultiValueConverter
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
                // A null value in the first position falls through to the final return unchanged.
                if (values[0] is double)
                {
                    double value = (double)values[0];
                    if (double.IsNaN(value))
                    {
                        return string.Empty;
                    }

                    // Only angle values are reformatted. Any other double is passed through
                    // unformatted, unlike the property converter, which formats every type.
                    if (instructionProperty.Type == DSMetrology.PROPERTY_TYPE.PROP_ANGLE_VALUE)
                    {
                        return InstructionPropertyFormatConverter.AngleToString(value, instructionProperty.Document);
                    }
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
            // Edits are not written back to the source.
            return new object[] { Binding.DoNothing };
        }
    }
}

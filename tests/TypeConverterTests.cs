/*
 * Checks that TypeConverter writes radian angles as degree text and reads numbers through its
 * static NumberFormat. Since that format is shared state, each test sets it before converting. The
 * second test puts en-US back in its finally block, so later cases see a plain format even when an
 * assertion fails.
 */
using System;
using System.Globalization;
using WPFApplication.Utility;
using Xunit;
using static CynoTia.Utility.Managed;

namespace Reporting.Tests
{
    /// <summary>
    /// TypeConverter keeps one shared number format, so these cases stay in one class and run in
    /// turn.
    /// </summary>
    public class TypeConverterTests
    {
        private static double Radians(double degrees)
        {
            // Converts degrees to radians because RadiansToDegree takes radians: 45 becomes π/4.
            return degrees * Math.PI / 180.0;
        }

        [Fact]
        public void AngleTextFollowsUnitsPrecisionAndWrap()
        {
            // With en-US, the decimal separator is '.', which the expected strings use.
            TypeConverter.NumberFormat = new CultureInfo("en-US").NumberFormat;
            Assert.Equal("45.00", TypeConverter.RadiansToDegree(Radians(45), AngleUnits.DecDeg, 2));
            // 270 degrees wraps to -90.
            Assert.Equal("-90.0", TypeConverter.RadiansToDegree(Radians(270), AngleUnits.DecDeg, 1));
            // Half a degree is 30 minutes, and the sign is expected only on the degree field.
            Assert.Equal("-30:30:00.00", TypeConverter.RadiansToDegree(Radians(-30.5), AngleUnits.DegMinSec, 2));
            // 10.9999999 degrees is 10:59:59.99964, which rounds up through seconds and minutes.
            Assert.Equal("11:00:00.00", TypeConverter.RadiansToDegree(Radians(10.9999999), AngleUnits.DegMinSec, 2));
            // NaN is expected to give an empty string rather than "NaN".
            Assert.Equal(string.Empty, TypeConverter.RadiansToDegree(double.NaN, AngleUnits.DecDeg, 2));
        }

        [Fact]
        public void ToDoubleReadsTheDecimalSeparatorSetThroughNumberFormat()
        {
            try
            {
                // Cloning gives a separate writable copy, so only this copy gets the ';'
                // separator.
                var numberFormat = (NumberFormatInfo)new CultureInfo("en-US").NumberFormat.Clone();
                numberFormat.NumberDecimalSeparator = ";";
                TypeConverter.NumberFormat = numberFormat;
                Assert.Equal(-1.5, TypeConverter.ToDouble("-1;5"));
                // The comma is still the en-US group separator, so "1,234" reads as 1234.
                Assert.Equal(1234.0, TypeConverter.ToDouble("1,234"));
                // Exponent notation and non-numeric text are both expected to give NaN rather than
                // throw.
                Assert.True(double.IsNaN(TypeConverter.ToDouble("1e3")));
                Assert.True(double.IsNaN(TypeConverter.ToDouble("abc")));
            }
            finally
            {
                TypeConverter.NumberFormat = new CultureInfo("en-US").NumberFormat;
            }
        }
    }
}

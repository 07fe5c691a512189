/*
 * Holds shared unit-conversion constants and enums that choose coordinate, length, angle and
 * temperature modes, with no state or logic.
 */
using System;
using System.Windows.Forms;

namespace CynoTia.Utility
{
	public static class Managed
	{
		// constant variables
		public const double PI = Math.PI;
		public const double parts_per_mm_ss = 60.0;
		public const double microns_per_millimeter = 1000.0;
		public const double meters_per_inch = 0.0254;
		/// <summary>
		/// This is the reciprocal of meters_per_inch: 1 / 0.0254 = 39.37007874015748.
		/// </summary>
		public const double inches_per_meter = 39.37007874015748;
		public const double radians_per_degree = PI / 180.0;
		/// <summary>
		/// Equals 180 / PI, the inverse of radians_per_degree.
		/// </summary>
		public const double degrees_per_radian = 57.29577951308232;

		public enum Coordinates : uint { Cartesian = 0, Cylindrical }
		public enum LengthUnits : uint { Metric = 0, English }
		public enum AngleUnits : uint { DecDeg = 0, DegMinSec }
		public enum TemperatureUnits : uint { Celsius = 0, Fahrenheit }
	}
}

/*
 * Checks how bilateral and form tolerances judge a measured value against their limits, using
 * small numbers whose results are worked out by hand; each case builds one tolerance and asserts
 * its flags and derived deviations.
 */
using Managed.Metrology;
using WPFApplication.ViewModel;
using Xunit;

namespace Reporting.Tests
{
    public class ToleranceTests
    {
        /// <summary>
        /// Every bilateral case has nominal 10.0, so DevNom is value minus 10.0; upper and lower
        /// are offsets from nominal.
        /// </summary>
        private static BilateralTolerance Bilateral(double value, double upper, double lower)
        {
            return new BilateralTolerance(null, null, PROPERTY_TYPE.PROP_DIAMETER, "D", value, 10.0, upper, lower);
        }

        [Fact]
        public void BilateralIsOutOnlyPastALimitAndOutTolIsTheExcess()
        {
            BilateralTolerance inside = Bilateral(10.1, 0.2, -0.2);
            Assert.True(inside.IsToleranced);
            Assert.False(inside.IsOutOfTolerance);
            Assert.Equal(0.1, inside.DevNom, 9);
            Assert.Equal(0.0, inside.OutTol);

            // 10.3 deviates by 0.3, past the upper 0.2, so OutTol is the 0.1 excess; below, 9.7
            // gives -0.3 and a signed -0.1.
            BilateralTolerance above = Bilateral(10.3, 0.2, -0.2);
            Assert.True(above.IsOutOfTolerance);
            Assert.Equal(0.1, above.OutTol, 9);

            BilateralTolerance below = Bilateral(9.7, 0.2, -0.2);
            Assert.True(below.IsOutOfTolerance);
            Assert.Equal(-0.1, below.OutTol, 9);
            Assert.Equal(-0.3, below.DevNom, 9);
        }

        [Fact]
        public void BilateralWithOneLimitChecksOnlyThatSide()
        {
            // NaN marks a missing limit: only the lower -0.1 is checked, so 50.0 passes while 9.8
            // (deviation -0.2) fails.
            BilateralTolerance lowerOnly = Bilateral(50.0, double.NaN, -0.1);
            Assert.True(lowerOnly.IsToleranced);
            Assert.False(lowerOnly.IsOutOfTolerance);
            Assert.True(Bilateral(9.8, double.NaN, -0.1).IsOutOfTolerance);

            BilateralTolerance none = Bilateral(50.0, double.NaN, double.NaN);
            Assert.False(none.IsToleranced);
            Assert.False(none.IsOutOfTolerance);
        }

        [Fact]
        public void FormToleranceGivesPercentOfZoneAndIsOutAboveIt()
        {
            // 0.02 in a 0.05 zone gives 0.4, a fraction rather than a percentage; later, 0.08
            // exceeds the zone by 0.03.
            var inside = new FormTolerance(null, null, PROPERTY_TYPE.PROP_FLATNESS, "Flatness", 0.02, 0.05);
            Assert.Equal(0.4, inside.PercentOfToleranceZone, 9);
            Assert.False(inside.IsOutOfTolerance);
            Assert.Equal(0.0, inside.OutTol);

            var outside = new FormTolerance(null, null, PROPERTY_TYPE.PROP_FLATNESS, "Flatness", 0.08, 0.05);
            Assert.True(outside.IsOutOfTolerance);
            Assert.Equal(0.03, outside.OutTol, 9);
        }
    }
}

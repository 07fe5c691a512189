using Managed.Metrology;

namespace WPFApplication.ViewModel
{
    /// <summary>
    /// A measured value against a nominal and upper and lower limits, both relative to the
    /// nominal; a NaN limit means that side has none.
    /// </summary>
    public class BilateralTolerance : InstructionPropertyDouble, ITolerance
    {
        public BilateralTolerance(IFeature feature, IDocument document, PROPERTY_TYPE type, string label,
            double value, double nominal, double upper, double lower)
            : base(document, type, label, value)
        {
            Feature = feature;
            Nominal = nominal;
            Upper = upper;
            Lower = lower;
        }

        public IFeature Feature { get; private set; }
        public double Nominal { get; private set; }
        public double Upper { get; private set; }
        public double Lower { get; private set; }

        public double DevNom { get { return Value - Nominal; } }

        public bool IsToleranced { get { return !double.IsNaN(Upper) || !double.IsNaN(Lower); } }

        public bool IsOutOfTolerance { get { return OutTol != 0; } }

        /// <summary>
        /// How far the value lies past the limit it crossed: positive above the upper, negative
        /// below the lower, 0 within.
        /// </summary>
        public double OutTol
        {
            get
            {
                if (!double.IsNaN(Upper) && Value > Nominal + Upper)
                    return Value - (Nominal + Upper);
                if (!double.IsNaN(Lower) && Value < Nominal + Lower)
                    return Value - (Nominal + Lower);
                return 0;
            }
        }
    }

    /// <summary>
    /// A form deviation (flatness, circularity, ...) against a tolerance zone from zero.
    /// </summary>
    public class FormTolerance : InstructionPropertyDouble, ITolerance
    {
        public FormTolerance(IFeature feature, IDocument document, PROPERTY_TYPE type, string label,
            double value, double toleranceZone)
            : base(document, type, label, value)
        {
            Feature = feature;
            ToleranceZone = toleranceZone;
        }

        public IFeature Feature { get; private set; }
        public double ToleranceZone { get; private set; }

        public double PercentOfToleranceZone { get { return Value / ToleranceZone; } }

        public bool IsToleranced { get { return !double.IsNaN(ToleranceZone); } }

        public bool IsOutOfTolerance { get { return Value > ToleranceZone; } }

        /// <summary>
        /// How far the value lies past the tolerance zone, 0 within.
        /// </summary>
        public double OutTol { get { return IsOutOfTolerance ? Value - ToleranceZone : 0; } }
    }

    /// <summary>
    /// A form tolerance measured against a reference feature (parallelism, perpendicularity, ...).
    /// </summary>
    public class ReferenceTolerance : FormTolerance
    {
        public ReferenceTolerance(IFeature feature, IDocument document, PROPERTY_TYPE type, string label,
            double value, double toleranceZone, string referenceFeatureName)
            : base(feature, document, type, label, value, toleranceZone)
        {
            ReferenceFeatureName = referenceFeatureName;
        }

        public string ReferenceFeatureName { get; private set; }
    }

    public class AngularityTolerance : ReferenceTolerance
    {
        public AngularityTolerance(IFeature feature, IDocument document, PROPERTY_TYPE type, string label,
            double value, double toleranceZone, string referenceFeatureName, double angle)
            : base(feature, document, type, label, value, toleranceZone, referenceFeatureName)
        {
            Angle = angle;
        }

        public double Angle { get; private set; }
    }
}

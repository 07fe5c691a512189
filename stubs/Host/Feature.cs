// Part of the stand-in for the host program (a native Windows program, not in this repository): the
// host's measured features as the report sees them.
using System.Collections.Generic;
using System.Linq;
using Managed.Metrology;
using WPFApplication.ViewModel;

namespace Host
{
    /// <summary>
    /// A measured feature with its bilateral and form tolerances and its properties. The document
    /// adds the rows; the lists hold those the report's property filter lets through.
    /// </summary>
    public class Feature : Instruction, IFeature
    {
        private readonly List<InstructionProperty> rows = new List<InstructionProperty>();
        private readonly List<InstructionProperty> exportedRows = new List<InstructionProperty>();
        private readonly List<IFeature> referencedFeatures = new List<IFeature>();

        public Feature(IDocument document, string dataTemplateKey, string name, Instruction_Class_Type classType, string type, int index, string systemName)
            : base(document, dataTemplateKey, name, classType, type, index)
        {
            SystemName = systemName;
        }

        /// <summary>
        /// The coordinate system the feature is reported in.
        /// </summary>
        public string SystemName { get; private set; }

        public string SystemType { get { return "Cartesian"; } }

        public IList<BilateralTolerance> BilateralTolerances { get { return rows.Where(IsShown).OfType<BilateralTolerance>().ToList(); } }

        public IList<FormTolerance> Tolerances { get { return rows.Where(IsShown).OfType<FormTolerance>().ToList(); } }

        /// <summary>
        /// The rows that are not tolerances.
        /// </summary>
        public override IList<InstructionProperty> Properties { get { return rows.Where(row => !(row is ITolerance) && IsShown(row)).ToList(); } }

        public IList<IFeature> ReferencedFeatures { get { return referencedFeatures; } }

        public bool ExportingCameraSnapshots { get { return false; } }

        /// <summary>
        /// Adds a bilateral tolerance, a form tolerance or a property; an exported row is one the
        /// host exports, which the Exported filter shows.
        /// </summary>
        public void Add(InstructionProperty row, bool exported)
        {
            rows.Add(row);
            if (exported)
            {
                exportedRows.Add(row);
            }
        }

        /// <summary>
        /// All: every row; Toleranced and Out of tolerance: the tolerances that are; Exported: the
        /// exported rows.
        /// </summary>
        private bool IsShown(InstructionProperty row)
        {
            ITolerance tolerance = row as ITolerance;
            if (document.DisplayTolerancedProperties)
            {
                return tolerance != null && tolerance.IsToleranced;
            }
            if (document.DisplayOutOfToleranceProperties)
            {
                return tolerance != null && tolerance.IsOutOfTolerance;
            }
            return !document.DisplayExportedProperties || exportedRows.Contains(row);
        }
    }
}

// Part of the stand-in for the host program (a native Windows program, not in this repository): the
// host's measured features as the report sees them.
using System.Collections.Generic;
using System.Linq;
using Managed.Metrology;
using WPFApplication.ViewModel;

namespace Host
{
    /// <summary>
    /// A measured feature with its bilateral and form tolerances. The document fills the lists.
    /// </summary>
    public class Feature : Instruction, IFeature
    {
        private readonly List<BilateralTolerance> bilateralTolerances = new List<BilateralTolerance>();
        private readonly List<FormTolerance> tolerances = new List<FormTolerance>();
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

        public IList<BilateralTolerance> BilateralTolerances { get { return bilateralTolerances; } }

        public IList<FormTolerance> Tolerances { get { return tolerances; } }

        public IList<IFeature> ReferencedFeatures { get { return referencedFeatures; } }

        public bool ExportingCameraSnapshots { get { return false; } }

        /// <summary>
        /// Both kinds of tolerance, for the document's filters.
        /// </summary>
        public IEnumerable<ITolerance> AllTolerances
        {
            get { return bilateralTolerances.Cast<ITolerance>().Concat(tolerances); }
        }

        /// <summary>
        /// Out of tolerance when any tolerance is, within when any is toleranced, else undefined.
        /// </summary>
        public override InstructionStatus Status
        {
            get
            {
                if (AllTolerances.Any(tolerance => tolerance.IsOutOfTolerance))
                {
                    return InstructionStatus.OutOfTolerance;
                }
                return AllTolerances.Any(tolerance => tolerance.IsToleranced) ? InstructionStatus.WithinTolerance : InstructionStatus.Undefined;
            }
        }
    }
}

/*
 * Extends the instruction contract with a feature's system name and type, its bilateral and form
 * tolerance lists, the features it references, and a snapshot-export flag.
 */
namespace WPFApplication.ViewModel
{
    using System.Collections.Generic;
    using Managed;

    public interface IFeature : IInstruction
    {
        string SystemName { get; }
        string SystemType { get; }

        IList<BilateralTolerance> BilateralTolerances { get; }
        IList<FormTolerance> Tolerances { get; }
        IList<IFeature> ReferencedFeatures { get; }

        bool ExportingCameraSnapshots { get; }
    }
}

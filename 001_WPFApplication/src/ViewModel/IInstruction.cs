/*
 * Sets the common contract for report instructions: class type, type name, name, status, index and
 * property list. It also requires cloning, disposal and comparison with other instructions, so
 * lists of them can be sorted.
 */
namespace WPFApplication.ViewModel
{
    using System;
    using System.Collections.Generic;
    using Managed;
    using Managed.Metrology;
    using WPFApplication.ViewModel.Reporting;
    using WPFApplication.Model;
    using static CynoTia.Utility.Managed;

    public interface IInstruction : ICloneable, IDisposable, IComparable<IInstruction>
    {
        Instruction_Class_Type ClassType { get; }
        string Type { get; } // InstructionType
        string Name { get; }
        InstructionStatus Status { get; } // ie. Active or Deleted
        int Index { get; }

        IList<InstructionProperty> Properties { get; }
    }
}

// Part of the stand-in for the host program (a native Windows program, not in this repository): the
// host's instructions as the report sees them.
using System;
using System.Collections.Generic;
using Managed.Metrology;
using WPFApplication.ViewModel;

namespace Host
{
    /// <summary>
    /// A host instruction: a report item with a class, a type, an index in the program and
    /// properties. The text instruction and the text prompt are plain instructions.
    /// </summary>
    public class Instruction : Item, IInstruction
    {
        private readonly List<InstructionProperty> properties = new List<InstructionProperty>();

        public Instruction(IDocument document, string dataTemplateKey, string name, Instruction_Class_Type classType, string type, int index)
            : base(document, dataTemplateKey)
        {
            Name = name;
            ClassType = classType;
            Type = type;
            Index = index;
        }

        public Instruction_Class_Type ClassType { get; private set; }

        public string Type { get; private set; }

        public InstructionStatus Status { get { return InstructionStatus.Undefined; } }

        /// <summary>
        /// The position in the host's program.
        /// </summary>
        public int Index { get; private set; }

        public virtual IList<InstructionProperty> Properties { get { return properties; } }

        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Nothing to release: the stand-in holds no native instruction.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Orders by name, as the report's sort by name does.
        /// </summary>
        public int CompareTo(IInstruction other)
        {
            return other == null ? 1 : string.Compare(Name, other.Name, StringComparison.CurrentCulture);
        }
    }
}

using System;
using Managed.Metrology;

namespace WPFApplication.ViewModel
{
    /// <summary>
    /// A labelled property of an instruction. Its type decides how the converters format the value,
    /// in the units of its document.
    /// </summary>
    public class InstructionProperty
    {
        public InstructionProperty(IDocument document, PROPERTY_TYPE type, string label)
        {
            Document = document;
            Type = type;
            Label = label;
        }

        public IDocument Document { get; private set; }
        public PROPERTY_TYPE Type { get; private set; }
        public string Label { get; private set; }
    }

    public class InstructionPropertyString : InstructionProperty
    {
        public InstructionPropertyString(IDocument document, PROPERTY_TYPE type, string label, string value)
            : base(document, type, label)
        {
            Value = value;
        }

        public string Value { get; private set; }
    }

    /// <summary>
    /// A numeric property; NaN means there is no value.
    /// </summary>
    public class InstructionPropertyDouble : InstructionProperty
    {
        public InstructionPropertyDouble(IDocument document, PROPERTY_TYPE type, string label, double value)
            : base(document, type, label)
        {
            Value = value;
        }

        public double Value { get; private set; }
    }

    public class InstructionPropertyDateTime : InstructionProperty
    {
        public InstructionPropertyDateTime(IDocument document, PROPERTY_TYPE type, string label, DateTime value)
            : base(document, type, label)
        {
            Value = value;
        }

        public DateTime Value { get; private set; }
    }
}

namespace Managed.Metrology
{
	/// <summary>
	/// Members take consecutive values from IC_None = 0, so adding or reordering entries shifts
	/// every later number.
	/// </summary>
	public enum Instruction_Class_Type : uint
	{
		IC_None = 0,
		IC_Angle, 
		IC_Arc,
		IC_Circle,
		IC_ClosedSpline,
		IC_Distance,
		IC_Ellipse,
		IC_Gap,
		IC_Line,
		IC_OpenSpline,
		IC_ORing,
		IC_Plane,
		IC_Sphere,
		IC_Cylinder,
		IC_Cone,
		IC_Point,
		IC_Rectangle,
		IC_Slot,
		IC_System,
		IC_Composite,
		IC_Calculator,
		IC_CommandLine,
		IC_PointCloud,
		IC_SeatingPlane,
		IC_TextInstruction,
		/// <summary>
		/// New kinds belong at the end so earlier kinds keep their numeric values.
		/// </summary>
		IC_TextPrompt,     // Process text prompt dialog (aka Modal Prompt) instructions
		IC_PartSeparator,     // PartSeparator instructions
		IC_TextRecognition,     // TextRecognition instructions
		IC_TemperatureComp,     // Temperature Correction instructions
	}
}

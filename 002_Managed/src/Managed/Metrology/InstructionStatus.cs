namespace Managed.Metrology
{
	/// <summary>
	/// Enum to designate state conditions for all instructions and instruction properties
	/// </summary>
	public enum InstructionStatus : uint
	{
		Failed = 0,
		OutOfTolerance,
		WithinTolerance,
		Undefined,
		/// <summary>
		/// Count of 3 covers Failed, OutOfTolerance and WithinTolerance only; Undefined is not
		/// counted.
		/// </summary>
		InstructionStatusCount = 3
	}
}

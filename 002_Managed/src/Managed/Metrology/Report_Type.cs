namespace Managed.Metrology
{
	/// <summary>
	/// Report Type
	/// 
	/// This enumeration defines the type of report we will print out.
	/// </summary>
	public enum Report_Type : uint
	{
		/// <summary>
		/// Zero is the default, so an unset report type prints all features.
		/// </summary>
		RT_all_features = 0,
		RT_toleranced_features,
		RT_toleranced_wp,
		RT_out_of_tolerance_features,
		RT_out_of_tol_wp,
		RT_exports
	}
}

namespace Managed.Metrology
{
	/// <summary>
	/// Enum to categorize the table columns (where applicable) and the 
	/// instruction properties. Types that do not have any controlling
	/// properties are designated as PROP_UNDEFINED.
	/// </summary>
	public enum PROPERTY_TYPE : uint
	{
		/// <summary>
		/// Values run consecutively from zero; inserting a member renumbers all later ones, so
		/// anything that stores or indexes by these numbers must change with it.
		/// </summary>
		PROP_UNDEFINED = 0,
		//common
		PROP_NUMBER,
		PROP_POS_X,
		PROP_POS_Y,
		PROP_POS_R,
		PROP_POS_THETA,
		PROP_POS_Z,
		PROP_RMS_RESIDUAL,
		PROP_2D_MCS_POINTS,
		PROP_3D_MCS_POINTS,
		PROP_2D_PCS_POINTS,
		PROP_3D_PCS_POINTS,
		PROP_FORM_OF_FIT,
		PROP_STRAIGHTNESS,
		PROP_CIRCULARITY,
		PROP_FLATNESS,
		PROP_SPHERICITY,
		PROP_CYLINDRICITY,
		/// <summary>
		/// The three true position members differ only by material condition: regardless of feature
		/// size, least material, maximum material.
		/// </summary>
		PROP_TRUE_POS_RFS,   //tp
		PROP_TRUE_POS_LMC,  //tp
		PROP_TRUE_POS_MMC,   //tp
		PROP_PARALLELISM,
		PROP_PERPENDICULARITY,
		PROP_ANGULARITY,
		PROP_CONCENTRICITY,
		PROP_CIRCULAR_RUNOUT,
		PROP_TOTAL_RUNOUT,
		PROP_LINE_PROFILE,
		PROP_SURFACE_PROFILE,
		PROP_RADIUS,
		PROP_DIAMETER,
		PROP_DIAMETER_MAJOR,
		PROP_DIAMETER_MINOR,
		PROP_DIAMETER_INNER,
		PROP_DIAMETER_OUTER,
		PROP_THICKNESS,
		PROP_HEIGHT,
		PROP_WIDTH,
		PROP_MAX_WIDTH,
		PROP_MIN_WIDTH,
		PROP_ANGLE_2D,
		PROP_PITCH,
		PROP_ROLL,
		PROP_ANGLE_INTERIOR,
		PROP_DISTANCE_X,
		PROP_DISTANCE_Y,
		PROP_DISTANCE_Z,
		PROP_DISTANCE_XY,
		PROP_DISTANCE_XZ,
		PROP_DISTANCE_YZ,
		PROP_DISTANCE_XYZ,
		PROP_LENGTH,
		PROP_PERIMETER,
		PROP_AREA,
		PROP_VOLUME,
		//Command Line and Prompt
		PROP_TEXT,
		PROP_INPUT,
		PROP_TEXT_CHARS,
		PROP_TEXT_WORDS,
		PROP_EXIT_CODE,
		PROP_TIME,
		PROP_TEMPERATURE,
		//Points and Coordinate Systems
		PROP_COPLANARITY,
		//Report properties
		PROP_STATION_NAME,
		PROP_INTEGER,
		PROP_TOLERANCE,
		PROP_CONE_ANGLE,
		PROP_START_ANGLE,
		PROP_END_ANGLE,
		PROP_INCLUDED_ANGLE,
		PROP_ANGLE_VALUE
	}
}

/// <summary>
/// Spline endpoint, orientation and wrap modes; AUTO, NODE and ONCE are the defaults.
/// </summary>
public enum eEndPointsMode{
	AUTO,
	AUTOCLOSED,
	EXPLICIT
}

public enum eOrientationMode{
	NODE,
	TANGENT
}

public enum eWrapMode{
	ONCE,
	LOOP
}

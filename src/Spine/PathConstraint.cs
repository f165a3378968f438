/*
 * Path constraint position, spacing and rotation modes; the names Fixed and Percent recur across
 * these enums.
 */
namespace Spine {
	public enum PositionMode {
		Fixed, Percent
	}

	public enum SpacingMode {
		Length, Fixed, Percent
	}

	public enum RotateMode {
		Tangent, Chain, ChainScale
	}
}

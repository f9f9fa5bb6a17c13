/*
 * Water rendering flags. Simple is 0, and Reflective | Refractive combines to 3.
 */
namespace LPWAsset {
	/// <summary>
	/// A bitmask enumeration for different water rendering modes.
	/// Water mode can be bit masked to support multiple preview modes.
	/// </summary>
	[System.Flags]
	public enum WaterMode : int
	{
		Simple			= 0,
		Reflective		= 1 << 0,
		Refractive		= 1 << 1
	};
}

/*
 * Enums that classify a video stream by audio codec, adaptive kind and container type, with
 * Unknown or None as a fallback.
 */
using System;

namespace YoutubeLight
{
	#region Enums
	/// <summary>
	/// Video Audio Type
	/// </summary>
	public enum AudioType
	{
		Aac,
		Mp3,
		Vorbis,
		Unknown
	}

	/// <summary>
	/// Video adaptive type
	/// </summary>
	public enum AdaptiveType
	{
		None,
		Audio,
		Video
	}

	/// <summary>
	/// Video Type
	/// </summary>
	public enum VideoType
	{
		Mobile,
		Flash,
		Mp4,
		WebM,
		Unknown
	}
	#endregion
}

using System;

namespace UnityPlugin
{
public class Utils
{
	/// <summary>
	/// The exception's type, message and stack trace, as one text for the native log.
	/// </summary>
	public static string FormatException( Exception ex )
	{
		return ex.ToString();
	}
}
}

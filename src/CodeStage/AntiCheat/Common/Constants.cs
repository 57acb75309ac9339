/*
 * Holds the prefix placed before the toolkit's log messages so they stand out in the console.
 */
namespace CodeStage.AntiCheat.Common
{
	/// <summary>
	/// Contains internal constants that used throughout the <b>Anti-Cheat Toolkit</b>. For internal usage only.
	/// </summary>
	internal class Constants
	{
		internal const string LOG_PREFIX = "[ACTk] ";
	}
}

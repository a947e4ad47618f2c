/*
 * Logging levels declared from TRACE up to FATAL, numbered 0 to 5.
 */
namespace MiveRa.Utils
{
	public enum LogLevel
	{
		TRACE,
		DEBUG,
		INFO,
		WARN,
		ERROR,
		FATAL
	}
}

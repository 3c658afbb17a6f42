/*
 * States of a database connection test, one of them still running.
 */
namespace NordeNia
{
	public enum enDBConnectionTest
	{
		OnGoing,
		Success,
		Failed
	}
}

// Stands in for the maker's shared network library CommonNet: error numbers, their messages and the assert log.
using System;

namespace CommonNet
{
	/// <summary>
	/// Error numbers a server puts in a message's sError; 0 is no error.
	/// </summary>
	public enum ErrorNum
	{
		None = 0,
		network_time_out = 1,
		FAIL_DB_CONNECTION_GAME = 2,
		FAIL_SHOP_CASH_TIMEOUT = 3,
	}

	public static class CNetError
	{
		public static ErrorNum GetError(long dwError)
		{
			return (ErrorNum)dwError;
		}

		public static string GetErrorMessage(ErrorNum eError)
		{
			return "Network error " + (int)eError + " (" + eError + ")";
		}
	}

	public static class CNetLog
	{
		/// <summary>
		/// Logs the message when the condition fails.
		/// </summary>
		public static void AssertXLog(bool bCondition, string message)
		{
			if (!bCondition)
				Console.Error.WriteLine("[Assert] " + message);
		}

		/// <summary>
		/// Stops the caller with an exception when the condition fails.
		/// </summary>
		public static void AssertXA(bool bCondition, string message)
		{
			if (!bCondition)
				throw new InvalidOperationException("Assert failed: " + message);
		}
	}
}

/*
 * Logs the problems met by one method of one class to the test log, each line naming them.
 */
using System;
using FenmeNo.Logger;

namespace SVGLib.Utils
{
	public class ErrH
	{
		public enum _LogPriority
		{
			Warning,
		}

		private readonly string m_strSource;

		public ErrH(string className, string methodName)
		{
			m_strSource = className + "." + methodName;
		}

		public void Log(string text, _LogPriority priority)
		{
			TestLog.WriteLogAndRow(priority + ": " + text, m_strSource, "");
		}

		public void LogException(Exception ex)
		{
			TestLog.WriteLogAndRow(string.Format("Message={0},Source={1},StackTrace={2}", ex.Message, ex.Source, ex.StackTrace), m_strSource, "");
		}

		public void LogParameter(string name, string value)
		{
			TestLog.WriteLogAndRow(name + "=" + value, m_strSource, "");
		}

		public void LogUnhandledException()
		{
			TestLog.WriteLogAndRow("Unhandled exception", m_strSource, "");
		}
	}
}

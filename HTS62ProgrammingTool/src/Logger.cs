/*
 * Prefixes every message with the name given at construction plus " - " and passes it on to the
 * shared Trace singleton, so all loggers write to the same files under one lock.
 */
using System;

public class Logger : ILogger
{
    private string m_tag;

	public Logger(string name)
	{
        m_tag = name + " - ";
	}

    #region ILogger Members

    public void Error(Exception ex)
    {
        Trace.Instance.Error(m_tag, ex);
    }

    public void Error(string message, Exception ex)
    {
        Trace.Instance.Error(m_tag + message, ex);
    }

    public void Error(string message)
    {
        Trace.Instance.Error(m_tag + message);
    }

    /// <summary>
    /// The tag is joined into the format string itself, so any braces in the name are read by
    /// string.Format as placeholders.
    /// </summary>
    public void Error(string format, params object[] args)
    {
        Trace.Instance.Error(m_tag + format, args);
    }

    public void Info(string message)
    {
        Trace.Instance.Info(m_tag + message);
    }

    public void Info(string format, params object[] args)
    {
        Trace.Instance.Info(m_tag + format, args);
    }

    public void Warn(string message)
    {
        Trace.Instance.Warn(m_tag + message);
    }

    public void Warn(string format, params object[] args)
    {
        Trace.Instance.Warn(m_tag + format, args);
    }

    #endregion
}

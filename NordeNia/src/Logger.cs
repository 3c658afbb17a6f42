/*
 * Puts the name given at construction and a dash in front of every message, then passes it to the
 * Trace singleton at the matching level.
 */
using System;

public class  Logger : ILogger
{
    public Logger(string name)
    {
        m_tag = name + " - ";
    }

    /// <summary>
    /// With only an exception, the logged text is the tag followed by the " - ex:" part that Trace
    /// adds.
    /// </summary>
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
    public void Error(string format, params object[] args)
    {
        // The tag becomes part of the format string handed to string.Format, not one of its
        // arguments.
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
    private string m_tag;
}

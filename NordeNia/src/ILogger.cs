using System;

/// <summary>
/// The logging calls that Logger and Trace offer.
/// </summary>
public interface ILogger
{
    void Error(Exception ex);
    void Error(string message, Exception ex);
    void Error(string message);
    void Error(string format, params object[] args);
    void Info(string message);
    void Info(string format, params object[] args);
    void Warn(string message);
    void Warn(string format, params object[] args);
}

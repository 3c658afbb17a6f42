/*
 * Writes timestamped log lines, through one process-wide instance, to files in a Logs folder
 * beside the executable, and echoes them to System.Diagnostics.Trace. Info and Warn go to the main
 * log file; errors go to a separate file named after it with Error added, and are also copied into
 * the main file while logging is enabled. All writes hold one lock. Before each write, the target
 * file is renamed to a timestamped archive once an hour has passed since the last archive.
 */
using System;
using System.Diagnostics;
using System.IO;

public sealed class Trace : ILogger
{
    private static readonly Trace g_instance = new Trace(); //save reference as member

    private Trace()
    {
        string appPath = Process.GetCurrentProcess().MainModule.FileName;
        DirectoryInfo dir = Directory.GetParent(appPath);
        m_logFolder = dir.FullName + @"\Logs";
    }

    public static Trace Instance
    {
        get { return g_instance; }
    }

    public string LogFileName
    {
        get { return m_logFileName; }
        set
        {
            m_logFileName = value;
            FileInfo path = new FileInfo(m_logFileName);
            // Adds .log only when the name has no extension: "Server" becomes "Server.log", while
            // "Server.txt" is kept.
            if (path.Extension == "")
            {
                m_logFileName += ".log";
            }
        }
    }
    public bool IsEnabled
    {
        get { return m_enabled; }
        set
        {
            m_enabled = value;
        }
    }

    public string GetLogFileName(Kind kind)
    {
        string fileName = m_logFolder + @"\" + m_logFileName;

        if (kind == Kind.Error)
        {
            // With the default Application.log, the name without extension is "Application", so
            // errors go to ApplicationError.log in the same folder.
            fileName = m_logFolder + @"\" + System.IO.Path.GetFileNameWithoutExtension(fileName) + "Error.log";
        }

        return fileName;
    }

    public void Error(Exception ex)
    {
        Log(Kind.Error, " - ex:" + ex.Message + "\r\n" + ex.StackTrace);
    }
    public void Error(string message, Exception ex)
    {
        Log(Kind.Error, message + " - ex:" + ex.Message + "\r\n" + ex.StackTrace);
    }

    public void Error(string message)
    {
        Log(Kind.Error, message);
    }
    public void Error(string format, params object[] args)
    {
        Log(Kind.Error, string.Format(format, args));
    }
    public void Info(string message)
    {
        Log(Kind.Info, message);
    }
    public void Info(string format, params object[] args)
    {
        Log(Kind.Info, string.Format(format, args));
    }
    public void Warn(string message)
    {
        Log(Kind.Warn, message);
    }
    public void Warn(string format, params object[] args)
    {
        Log(Kind.Warn, string.Format(format, args));
    }

    private void Log(Kind kind, string message)
    {
        // While disabled, only errors are still written.
        if (!m_enabled && kind != Kind.Error)
        {
            return;
        }

        try
        {
            lock (m_syncro)
            {
                string date = System.DateTime.UtcNow.ToString(DATETIME_PATTERN);

                System.Diagnostics.Trace.WriteLine(string.Format("{0} {1}", date, message));
                // Archiving runs before the append, so after a rename the line lands in a fresh
                // file.
                CheckForArchive(kind);
                try
                {
                    Directory.CreateDirectory(m_logFolder);
                }
                catch { }

                using (StreamWriter sw = new StreamWriter(GetLogFileName(kind), true))
                {
                    sw.WriteLine(string.Format("{0} {1} : {2}", date, kind, message));
                    sw.Close();
                }

                // Errors are copied to the main log only while enabled; while disabled they stay
                // in the Error file alone.
                if (m_enabled && kind == Kind.Error)
                {
                    CheckForArchive(Kind.Info);

                    try
                    {
                        Directory.CreateDirectory(m_logFolder);
                    }
                    catch { }

                    using (StreamWriter sw = new StreamWriter(GetLogFileName(Kind.Info), true))
                    {
                        sw.WriteLine(string.Format("{0} {1} : {2}",  date, Kind.Error, message));
                        sw.Close();
                    }
                }
            }
        }
        catch
        {
            // Any failure, such as an unwritable folder, is reported to the debug output and not
            // thrown to the caller.
            System.Diagnostics.Trace.WriteLine("log crashed " + message);
        }
    }

    private string GetProcessIDInfo()
    {
        string retVal = "";
        try
        {
            retVal = "[PID = " + Process.GetCurrentProcess().Id.ToString() + "]";
        }
        catch { }
        return retVal;
    }

    private void CheckForArchive(Kind kind)
    {
        try
        {
            // The first call only starts the hour timer; no file is archived then.
            if (m_time.Ticks == 0)
            {
                m_time = DateTime.UtcNow;
                return;
            }

            // m_time is shared by both kinds, so after one file is archived the other waits
            // another hour from that moment.
            if ((DateTime.UtcNow - m_time).TotalHours >= 1)
            {
                string logfile = GetLogFileName(kind);
                if (!File.Exists(logfile))
                {
                    return;
                }
                string newLog;

                do
                {
                    // Loops until the name is unused; ApplicationError.log becomes
                    // ApplicationError_yyyyMMdd_HHmmss.log with the current UTC time, and a clash
                    // waits for the next second.
                    newLog = m_logFolder + @"\" + System.IO.Path.GetFileNameWithoutExtension(logfile) + System.DateTime.UtcNow.ToString("_yyyyMMdd_HHmmss") + ".log";
                }
                while (File.Exists(newLog));

                Directory.Move(logfile, newLog);
                m_time = DateTime.UtcNow;
                FileInfo path = new FileInfo(newLog);
                // This thread already holds m_syncro, and C# locks are reentrant; m_time was reset
                // just above, so the nested archive check does nothing.
                Info("Log archive " + path.Name + " -------------");
            }
        }
        catch
        {
            System.Diagnostics.Trace.WriteLine("log archiving crashed");
        }
    }

    private readonly string m_logFolder;
    private DateTime m_time;
    private object m_syncro = new object();
    private string m_logFileName = "Application.log";
    private bool m_enabled = true;
    public enum Kind
    {
        Error,
        Info,
        Warn
    }

    readonly string DATETIME_PATTERN = "dd.MM.yyyy HH:mm:ss.fff";
}

/*
 * Writes timestamped log lines to the debug output and to files in a Log folder beside the running
 * executable, through one process-wide instance. Every entry passes through Log under a single
 * lock; errors go to a separate error file and, while logging is enabled, are copied to the normal
 * file too. Before each file write, CheckForArchive renames the file to a timestamped archive once
 * an hour has passed.
 */
using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Trace class is a utility intended to write logging information to the trace output and 
/// to a log file.
/// Errors are written to a separate error log file and, when logging is enabled, to the normal log file too.
/// Log files are archived every hour.
/// </summary>
public sealed class Trace : ILogger
{
	public enum Kind : int
	{
		Error,
		Info,
		Warn
	}

    private string m_logFolder;
    private DateTime m_time;

    private object m_syncro = new object();

    private string m_logFileName = "HTS62ProgrammingTool.log";

    private bool m_enabled = true;

    private static readonly Trace g_instance = new Trace();

    private Trace()
    {
        string processFilePath = Process.GetCurrentProcess().MainModule.FileName;
        DirectoryInfo parentDir = Directory.GetParent(processFilePath);
        m_logFolder = parentDir.FullName + "\\Log";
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
                FileInfo fi = new FileInfo(m_logFileName);
                // A name without an extension gets ".log", e.g. "Run" becomes "Run.log", while
                // "Run.txt" is kept.
                if (fi.Extension == "")
                {
                    m_logFileName += ".log";
                }
            }
    }

    /// <summary>
    /// Turning this off silences Info and Warn only; errors are still written to the error file.
    /// </summary>
    public bool IsEnabled
    {
        get { return m_enabled; }
        set { m_enabled = value; }
    }


    public string GetLogFileName(Kind kind)
    {
        string logFilePath = m_logFolder + @"\" + m_logFileName;

        if (kind == Kind.Error)
        {
            // With the default name the error file is HTS62ProgrammingToolError.log in the same
            // folder; any extension of the set name is replaced by ".log".
            logFilePath = m_logFolder + @"\" + Path.GetFileNameWithoutExtension(logFilePath) + "Error" + ".log";
        }

        return logFilePath;
    }

    #region ILogger Members

    public void Error(Exception ex)
    {
        Log(Kind.Error," - ex:" + ex.Message + "\n"
            + ex.StackTrace);
    }

    public void Error(string message, Exception ex)
    {
        Log(Kind.Error, message + " - ex:" + ex.Message + "\n"
            + ex.StackTrace);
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

    #endregion

    private void Log(Kind kind, string message)
    {
        if ((!m_enabled) && (kind != Kind.Error))
            return;

        try
        {
            // Thiw whole block should be Atomic!!
            lock (m_syncro)
            {
                // Write to Debug window
                string time = DateTime.Now.ToString(); 
                System.Diagnostics.Trace.WriteLine(string.Format("{0} {1}", time, message));

                // Let's try to write to a log file
                CheckForArchive(kind);

                // Create logs folder
                try
                {
                    // Failures are ignored here; if the folder is still missing, the writer below
                    // throws and the outer catch reports the message on the debug output.
                    Directory.CreateDirectory(m_logFolder);
                }
                catch
                {
                }

                using (StreamWriter fileStream = new StreamWriter(GetLogFileName(kind), true))
                {
                    fileStream.WriteLine(string.Format("{0} {1} : {2}", time, kind, message));
                    fileStream.Close();
                }

                // The copy in the normal file is still labelled Error, and it gets its own archive
                // check because both files share one hourly clock.
                if (m_enabled && kind == Kind.Error)
                {
                    CheckForArchive(Kind.Info);

                    // Log in normal log
                    // Create logs folder
                    try
                    {
                        Directory.CreateDirectory(m_logFolder);
                    }
                    catch
                    {
                    }

                    using (StreamWriter fileStream = new StreamWriter(GetLogFileName(Kind.Info), true))
                    {
                        fileStream.WriteLine(string.Format("{0} {1} : {2}", time, Kind.Error, message));
                        fileStream.Close();
                    }
                }
            }
        }
        catch
        {
            // Any failure, such as an unwritable file, loses the file entry; only the debug output
            // receives the text.
            System.Diagnostics.Trace.WriteLine("log crashed " + message);
        }
    }

    private string GetProcessIDInfo()
    {
        // Get the process ID
        string processID = "";

        try
        {
            processID = "[PID = " + Process.GetCurrentProcess().Id.ToString() + "]";
        }
        catch
        {
            // Swallow
        }

        return processID;
    }

    private void CheckForArchive(Kind kind)
    {
        // Archive every hour

        try
        {
            // A zero tick count means nothing has been logged yet; the first call only starts the
            // hour and never archives.
            if (m_time.Ticks == 0)
            {
                // First access
                m_time = DateTime.Now;
                return;
            }

            // Whichever file is checked first after the hour is archived and restarts the clock; a
            // missing file returns early and leaves the clock running.
            if ((DateTime.Now - m_time).TotalHours >= 1)
            {
                // Archive files to a new file with a date suffix
                string currentFilename = GetLogFileName(kind);

                if (!File.Exists(currentFilename))
                    return;

                string archivedFilename;
                do
                {
                    // The suffix has one-second resolution, so within the same second the name
                    // repeats and the loop keeps rebuilding it until an unused name appears.
                    archivedFilename = m_logFolder + @"\" + Path.GetFileNameWithoutExtension(currentFilename) +
                        DateTime.Now.ToString("_yyyyMMdd_HHmmss") + ".log";
                }
                while (File.Exists(archivedFilename));

                System.IO.Directory.Move(currentFilename, archivedFilename);

                m_time = DateTime.Now;

                FileInfo fInfo = new FileInfo(archivedFilename);
                // The clock is reset first, so when this Info call re-enters Log on the same
                // thread, which already holds the lock, its archive check finds less than an hour
                // and does not archive again.
                Info("Log archive " + fInfo.Name + " -------------");
            }
        }
        catch
        {
            System.Diagnostics.Trace.WriteLine("log archiving crashed");
            // Don't log from here!
        }
    }
}

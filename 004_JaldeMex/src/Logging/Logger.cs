namespace JaldeMex.Logging
{
  using System;
  using System.Diagnostics;
  using System.Globalization;
  using System.IO;
  using System.Reflection;
  using JaldeMex.SoftwareUpdateXmlUtility.Properties;

  /// <summary>
  /// Class managing the logging
  /// </summary>
  public static class Logger
  {
    /// <summary>
    /// Gets or sets the path to where the log file will be created.
    /// </summary>
    public static string LogFilePath
    {
      get;
      set;
    }

    /// <summary>
    /// Append the message to the log file
    /// </summary>
    /// <param name="level">Level of the message</param>
    /// <param name="format">Message format</param>
    /// <param name="variableArguments">Optional variable arguments needed to populate the "format" parameter</param>
    public static void Append(LogLevel level, string format, params object[] variableArguments)
    {
      // determine the configured LogLevel
      LogLevel desiredLogLevel = LogLevel.OFF;
      // The setting is read on every call, so a change to LogLevel applies to the next message.
      // Any text that is not recognised turns logging off.
      string logLevel = Settings.Default.LogLevel;

      switch (logLevel)
      {
        case "ALL":
          desiredLogLevel = LogLevel.ALL;
          break;
        case "ERROR":
          desiredLogLevel = LogLevel.ERROR;
          break;
        case "WARNING":
          desiredLogLevel = LogLevel.WARNING;
          break;
        case "INFO":
          desiredLogLevel = LogLevel.INFO;
          break;
        case "PERF":
          desiredLogLevel = LogLevel.PERF;
          break;
        default:
          desiredLogLevel = LogLevel.OFF;
          break;
      }

      // A message is written when the configured level is at least the message's level, so the
      // order of the LogLevel enum decides which levels are included.
      if (desiredLogLevel >= level)
      {
        // If the directory does not exist, nothing is logged and no error is raised.
        if (Directory.Exists(logDirectory))
        {
          lock (thisLock)
          {
            StreamWriter sw = null;
            DateTime dt = DateTime.Now;

            // Initialize the LogFilePath if it not already
            if (LogFilePath == null)
            {
              // intialize a new log file at the log directory
              string accessLogFile = string.Format(CultureInfo.InvariantCulture, "SoftwareUpdateXmlUtility{0}.log", dt.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
              // The date is fixed at the first write. A run that crosses midnight keeps writing to
              // the first day's file.
              LogFilePath = Path.Combine(logDirectory, accessLogFile);
            }

            if (!File.Exists(LogFilePath))
            {
              FileStream fs = File.Create(LogFilePath);
              fs.Close();
            }

            // Used only after sw has been opened. A failure in File.AppendText itself leaves sw
            // null, and the message is dropped silently.
            Action<Exception> logNow = (e) =>
            {
              // Writes a fallback message when the log statement could not be processed
              if (sw != null)
              {
                string fallbackMessage = string.Format(CultureInfo.InvariantCulture, "### ERROR: An exception({2}) was reported processing the loggin message statement with function '{0}' and format '{1}' ###\n\n", Logger.GetCallingFunctionName(), format, e.Message);
                sw.WriteLine(fallbackMessage);
                sw.Flush();
                sw.Close();
              }

              // Return nothing
              return;
            };

            try
            {
              sw = File.AppendText(LogFilePath);

              // A format string whose placeholders exceed the arguments throws FormatException
              // here. That is caught below and replaced by the fallback line.
              string userMessage = string.Format(CultureInfo.InvariantCulture, format, variableArguments);
              // GetCallingFunctionName looks two frames up from itself, past Append, so it is
              // correct only when called directly from Append or from the lambda. From the lambda
              // it names a different frame.
              sw.WriteLine(dt.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "\t" + level.ToString("f") + "\t" + Logger.GetCallingFunctionName() + "\t" + userMessage);

              sw.Flush();
              sw.Close();
            }
            catch (UnauthorizedAccessException uae) { logNow(uae); }
            catch (System.Text.EncoderFallbackException efe) { logNow(efe); }
            catch (ArgumentNullException ane) { logNow(ane); }
            catch (ArgumentException ae) { logNow(ae); }
            catch (FormatException fe) { logNow(fe); }
            catch (PathTooLongException ptle) { logNow(ptle); }
            catch (DirectoryNotFoundException dnfe) { logNow(dnfe); }
            catch (NotSupportedException nse) { logNow(nse); }
            catch (ObjectDisposedException ode) { logNow(ode); }
            catch (IOException ioe) { logNow(ioe); }
          }
        }
      }
    }

    /// <summary>
    /// Gets the name of the function making the call to log a message.
    /// </summary>
    /// <returns>Name of the function making the call.</returns>
    private static string GetCallingFunctionName()
    {
      // "2" identifies the call two steps back in the stack...in this case its being called by the Logger
      StackFrame frame = new StackFrame(2);

      // gets an object describing the properties of the function ("method") that use the logger
      MethodBase method = frame.GetMethod();

      // builds a string containing the classname scope and the method name.
      return string.Format(CultureInfo.InvariantCulture, "{0}::{1}", method.ReflectedType.Name, method.Name);
    }

    /// <summary>
    /// String variable containing the directory in which the log file will be created.
    /// </summary>
    private static string logDirectory = Environment.ExpandEnvironmentVariables(Settings.Default.LoggingDirectory);

    /// <summary>
    /// Thread locker.
    /// </summary>
    private static object thisLock = new object();
  }
}

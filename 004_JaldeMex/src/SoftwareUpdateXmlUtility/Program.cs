/*
 * Runs the utility from the command line. It initializes the software update utility object, and
 * only when that object reports the live update as installed does it parse the arguments. It then
 * passes the parsed action, guid, name and version, together with the utility's XML config
 * directory, to a generator whose Execute does the work. Any exception along that path is logged,
 * shown in a message box and turned into exit code -1; a missing install returns -2 without a
 * dialog, and success returns 0.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using JaldeMex.Logging;

namespace JaldeMex.SoftwareUpdateXmlUtility
{
    /// <summary>
    /// Entry point class.
    /// Catch all exceptions and return 0 for OK and a value different from 0 for a failure.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The main entry point for SUXU (Software Update Xml Utility).
        /// </summary>
        /// <param name="args">The command line arguments array.</param>
        /// <returns>0 on success, -2 if the software update is not installed, -1 on error.</returns>
        [STAThread]
        public static int Main(string[] args)
        {
            // One try block covers initialization, argument parsing and generation, so a failure
            // in any of them reaches the same catch and exit code.
            try
            {
                SESoftwareUpdateUtility softwareUpdateUtility = new SESoftwareUpdateUtility();
                softwareUpdateUtility.Initialize();

                // Arguments are parsed only after this check, so when the update is not installed,
                // invalid arguments are never reported.
                if (softwareUpdateUtility.LiveUpdateInstalled)
                {
                    CommandArguments commandArguments = new CommandArguments(args);
                    commandArguments.Parse();

                    XmlConfigFileGenerator xmlConfigFileGenerator = new XmlConfigFileGenerator(
                        xmlFolderPath: softwareUpdateUtility.XmlConfigDirectoryPath,
                        action: commandArguments.Action,
                        guid: commandArguments.Guid,
                        name: commandArguments.Name,
                        version: commandArguments.Version);
                    
                    xmlConfigFileGenerator.Execute();
                }
                else
                {
                    Logger.Append(
                        LogLevel.WARNING,
                        EmbeddedResourcesUtility.GetString(
                            name: "Logger_SoftwareUpdateNotInstalledErrorMsg",
                            defaultValue: "SE Software Update Brick Is Not Installed",
                            cultureInfo: CultureInfo.InvariantCulture));

                    // Returning -2 here skips the message box, so this case is recorded only
                    // through the warning logged above.
                    return -2;
                }
            }
            catch (Exception exception)
            {
                Logger.Append(
                    LogLevel.ERROR,
                    EmbeddedResourcesUtility.GetString(
                        "Logger_ExceptionRaised_Msg",
                        "The following exception was thrown \"{0}\"",
                        CultureInfo.InvariantCulture),
                    exception.ToString());

                string messageBoxMessage;
                // The log path is checked for null to choose the message; only the first message
                // tells the user where the log file is.
                if (Logger.LogFilePath != null)
                {
                    messageBoxMessage = string.Format(
                        CultureInfo.InvariantCulture,
                        EmbeddedResourcesUtility.GetString(
                            "MessageBox_Program_Error_Msg",
                            "The SESU utility could not create the configuration file, see log file \"{0}\" for more details.",
                            CultureInfo.InvariantCulture),
                        Logger.LogFilePath);
                }
                else
                {
                    messageBoxMessage = string.Format(
                        CultureInfo.InvariantCulture,
                        EmbeddedResourcesUtility.GetString(
                            "MessageBox_Program_ErrorNoLogFile_Msg",
                            "The SESU utility could not create the configuration file.",
                            CultureInfo.InvariantCulture));
                }

                // Zero means no options, so the dialog keeps left-to-right layout unless the
                // current UI culture reads right to left.
                MessageBoxOptions messageBoxOptions = 0;
                if (CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
                {
                    messageBoxOptions = MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign;
                }

                MessageBox.Show(
                    messageBoxMessage,
                    EmbeddedResourcesUtility.GetString(
                        "MessageBox_Program_Error_Caption",
                        "SESU Utility Execution Error",
                        CultureInfo.InvariantCulture),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1,
                    messageBoxOptions);

                // Code after the try/catch is reached only on the installed path without an
                // exception, which returns 0.
                return -1;
            }
            return 0;
        }
    }
}

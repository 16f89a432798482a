namespace JaldeMex.SoftwareUpdateXmlUtility
{
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using JaldeMex.Logging;

/// <summary>
/// Class generating the results of the action(s) specified.
/// </summary>
public class XmlConfigFileGenerator
    {
        /// <summary>
        /// <para>The prefix that the xml configuration file.</para>
        /// </summary>
        private readonly string filesNamePrefix = "luSettings";

        /// <summary>
        /// <para>The extension of the configuration file.</para>
        /// </summary>
        private readonly string filesNameExtension = ".xml";

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlConfigFileGenerator" /> class.
        /// </summary>
        /// <param name="xmlFolderPath">The XML folder path.</param>
        /// <param name="action">The action.</param>
        /// <param name="guid">The GUID.</param>
        /// <param name="name">The name.</param>
        /// <param name="version">The version.</param>
        public XmlConfigFileGenerator(string xmlFolderPath, ActionType action, string guid, string name, string version)
        {
            this.XMLFolderPath = xmlFolderPath;
            this.Action = action;
            this.GUID = guid;
            this.Name = name;
            this.Version = version;
        }

        /// <summary>
        /// Gets or sets the XML folder path.
        /// </summary>
        /// <value>
        /// The XML folder path.
        /// </value>
        private string XMLFolderPath
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the GUID.
        /// </summary>
        /// <value>
        /// The GUID.
        /// </value>
        private string GUID
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        private string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        private string Version
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the action.
        /// </summary>
        /// <value>
        /// The action.
        /// </value>
        private ActionType Action
        {
            get;
            set;
        }

        /// <summary>
        /// Executes this instance.
        /// </summary>
        public void Execute()
        {
            Logger.Append(
                LogLevel.INFO,
                EmbeddedResourcesUtility.GetString("Logger_XmlConfigFileGenerator_ExecutingAction_Msg", "Executing the Action \"{0}\".", CultureInfo.InvariantCulture),
                this.Action);

            switch (this.Action)
            {
                case ActionType.Update:
                    // Update writes one exact file name. Remove instead deletes whatever
                    // GetFilePaths matches, which may be none.
                    this.GenerateFile();
                    break;
                case ActionType.Remove:
                    this.RemoveFile();
                    break;
            }

            // An exception from either action skips this message, so the log only says
            // "successfully executed" when nothing was thrown.
            Logger.Append(
                LogLevel.INFO,
                EmbeddedResourcesUtility.GetString("Logger_XmlConfigFileGenerator_ExecutedActionResult_Msg", "The Action \"{0}\" was successfully executed.", CultureInfo.InvariantCulture),
                this.Action);
        }

        /// <summary>
        /// Backups the file.
        /// </summary>
        /// <param name="originalFile">The original file.</param>
        /// <param name="backupFile">The backup file.</param>
        private static void BackupFile(string originalFile, string backupFile)
        {
            Logger.Append(
                LogLevel.INFO,
                EmbeddedResourcesUtility.GetString("Logger_XmlConfigFileGenerator_BackupFile_Msg", "Backing up the file \"{0}\" to \"{1}\".", CultureInfo.InvariantCulture),
                originalFile,
                backupFile);

            // A missing original is not an error, because a first install has nothing to back up.
            // A stale backup is deleted first so File.Move does not fail on an existing target.
            if (File.Exists(originalFile))
            {
                if (File.Exists(backupFile))
                {
                    File.Delete(backupFile);
                }

                // Moving rather than copying leaves no file at the original path until the new one
                // is written.
                File.Move(originalFile, backupFile);
            }
        }

        /// <summary>
        /// Restores the file.
        /// </summary>
        /// <param name="backupFile">The backup file.</param>
        /// <param name="restoreFile">The restore file.</param>
        private static void RestoreFile(string backupFile, string restoreFile)
        {
            Logger.Append(
                LogLevel.INFO,
                EmbeddedResourcesUtility.GetString("Logger_XmlConfigFileGenerator_RestoreFile_Msg", "Restoring the file \"{0}\" to \"{1}\".", CultureInfo.InvariantCulture),
                backupFile,
                restoreFile);

            if (File.Exists(backupFile))
            {
                // The partly written file is deleted so the backup can be moved back over its
                // path.
                if (File.Exists(restoreFile))
                {
                    File.Delete(restoreFile);
                }

                File.Move(backupFile, restoreFile);
            }
        }

        /// <summary>
        /// Deletes the file.
        /// </summary>
        /// <param name="file">The file.</param>
        private static void DeleteFile(string file)
        {
            Logger.Append(
                LogLevel.INFO,
                EmbeddedResourcesUtility.GetString("Logger_XmlConfigFileGenerator_DeleteFile_Msg", "Deleting file \"{0}\".", CultureInfo.InvariantCulture),
                file);

            if (File.Exists(file))
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Removes the file.
        /// </summary>
        private void RemoveFile()
        {
            // Directory.GetFiles treats the file name as a search pattern. A Name containing * or
            // ? can therefore match and delete several files.
            string[] xmlFilePaths = this.GetFilePaths();
            foreach (string filePath in xmlFilePaths)
            {
                Logger.Append(
                    LogLevel.INFO,
                    EmbeddedResourcesUtility.GetString("Logger_XmlConfigFileGenerator_RemoveFile_Msg", "Attempting to remove file \"{0}\".", CultureInfo.InvariantCulture),
                    filePath);

                DeleteFile(filePath);
            }
        }

        /// <summary>
        /// Generates the file.
        /// </summary>
        private void GenerateFile()
        {
            string filePath = this.GetFilePath();
            string backupPath = this.GetBackUpFilePath();
            XmlWriter writer = null;

            Logger.Append(
               LogLevel.INFO,
               EmbeddedResourcesUtility.GetString("Logger_XmlConfigFileGenerator_GeneratingFile_Msg", "Generating xml file \"{0}\".", CultureInfo.InvariantCulture),
               filePath);

            // Done before the try, so a failed backup throws without the catch or finally running.
            BackupFile(filePath, backupPath);
            try
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                // UTF-16 output; the declaration written by WriteStartDocument reflects this
                // encoding.
                settings.Encoding = Encoding.Unicode;
                settings.Indent = true;
                // Closing the writer also closes the file stream it opened on filePath.
                settings.CloseOutput = true;
                writer = XmlWriter.Create(filePath, settings);

                ////Example of the content to produce
                ////<Settings>
                ////  <Product UpgradeCode="{3ECF3459-788C-41FA-BFD5-439F2D998ABF}" Name="Test" Version="9.10.10.10" />
                ////</Settings>
                writer.WriteStartDocument();
                writer.WriteStartElement("Settings");
                writer.WriteStartElement("Product");

                // The doubled braces are escapes that produce literal braces around the GUID. For
                // example, 3ECF... gives {3ECF...}. A GUID passed with braces ends up wrapped
                // twice.
                string guidString = string.Format(CultureInfo.InvariantCulture, "{{{0}}}", this.GUID);
                writer.WriteAttributeString("UpgradeCode", guidString);
                writer.WriteAttributeString("Name", this.Name);
                writer.WriteAttributeString("Version", this.Version);

                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            catch (Exception e)
            {
                if (writer != null)
                {
                    // The writer must be closed before RestoreFile, or the open handle on filePath
                    // would make the delete and move fail.
                    writer.Close();
                    writer = null;
                }

                Logger.Append(
                    LogLevel.ERROR,
                    EmbeddedResourcesUtility.GetString("Logger_XmlConfigFileGenerator_GeneratingFileException_Msg", "The following exception was thrown: {0}", CultureInfo.InvariantCulture),
                    e.ToString());
                
                // If no backup was taken, because no file existed before, the partly written file
                // is left in place.
                RestoreFile(backupPath, filePath);

                throw;
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                    writer = null;
                }

                // Runs on success and failure alike. After a restore the backup is already gone,
                // so this finds nothing to delete.
                DeleteFile(backupPath);
            }
        }

        /// <summary>
        /// Gets the file path.
        /// </summary>
        /// <returns>The full file path.</returns>
        private string GetFilePath()
        {
            string filePath = Path.Combine(this.XMLFolderPath, this.GetFileName());

            Logger.Append(
               LogLevel.INFO,
               EmbeddedResourcesUtility.GetString("Logger_XmlConfigFileGenerator_GetFilePath_Msg", "The file path is \"{0}\".", CultureInfo.InvariantCulture),
               filePath);

            return filePath;
        }

        /// <summary>
        /// Gets the file paths.
        /// </summary>
        /// <returns>The file paths.</returns>
        private string[] GetFilePaths()
        {
            return Directory.GetFiles(this.XMLFolderPath, this.GetFileName(), SearchOption.TopDirectoryOnly);
        }

        /// <summary>
        /// Gets the back up file path.
        /// </summary>
        /// <returns>The back up file path.</returns>
        private string GetBackUpFilePath()
        {
            // The backup name is the XML name plus ".bak", for example luSettingsX.xml.bak, in the
            // same folder.
            string backupFileName = string.Format(CultureInfo.InvariantCulture, "{0}{1}", this.GetFileName(), ".bak");
            string backupFilePath = Path.Combine(this.XMLFolderPath, backupFileName);

            Logger.Append(
               LogLevel.INFO,
               EmbeddedResourcesUtility.GetString("Logger_XmlConfigFileGenerator_GetBackupFilePath_Msg", "The backup file path is \"{0}\".", CultureInfo.InvariantCulture),
               backupFilePath);

            return backupFilePath;
        }

        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <returns>The file name.</returns>
        private string GetFileName()
        {
            // The file name is "luSettings" + Name + ".xml", for example
            // luSettingsUPdateSoftwareTest.xml.
            string fileName = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", this.filesNamePrefix, this.Name, this.filesNameExtension);

            Logger.Append(
               LogLevel.INFO,
               EmbeddedResourcesUtility.GetString("Logger_XmlConfigFileGenerator_GetFileName_Msg", "The file name is \"{0}\".", CultureInfo.InvariantCulture),
               fileName);

            return fileName;
        }
    }
}

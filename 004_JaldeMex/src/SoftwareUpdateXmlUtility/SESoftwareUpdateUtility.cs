namespace JaldeMex.SoftwareUpdateXmlUtility
{
  using System.Globalization;
  using Microsoft.Win32;
  using JaldeMex.Logging;

  /// <summary>
  /// Class containing information about the SESU brick.
  /// </summary>
  public class SESoftwareUpdateUtility
  {
    /// <summary>
    /// <para>Registry Key Path relative to HKEY_LOCAL_MACHINE\SOFTWARE.</para>
    /// <para>Where &quot;SOFTWARE&quot; is either "SOFTWARE" for a 32-bit OS or "SOFTWARE\Wow6432Node" for a 64-bit OS.</para>
    /// </summary>
    private readonly string liveUpdateRegistryKeyPath = @"SOFTWARE\JaldeMex\LiveUpdate\";

    /// <summary>
    /// <para>Registry Key Value</para>
    /// <para>The xml configuration directory key value.</para>
    /// </summary>
    private readonly string xmlConfigDirectoryRegistryValueName = "XMLConfigDirectory";

    /// <summary>
    /// Initializes a new instance of the <see cref="SESoftwareUpdateUtility" /> class.
    /// </summary>
    public SESoftwareUpdateUtility()
    {
    }

    /// <summary>
    /// Gets a value indicating whether this instance is live update installed.
    /// </summary>
    /// <value>
    /// <c>true</c> if [live update installed]; otherwise, <c>false</c>.
    /// </value>
    public bool LiveUpdateInstalled
    {
      get;
      private set;
    }
    /// <summary>
    /// Gets the XML configuration directory path.
    /// </summary>
    /// <value>
    /// The XML configuration directory path.
   /// </value>
    public string XmlConfigDirectoryPath
    {
      get;
      private set;
    }

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    public void Initialize()
    {
      // 'using' is used to ensure the registry hive is closed after it is opened
      using (RegistryKey keyHive64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
      {
        // 'if' ensures it is not "NULL" when calling close() using the above 'using'
        if (keyHive64 != null)
        {
          // The 64-bit view is checked first. Its value wins, because Initialize(object) ignores
          // later values once LiveUpdateInstalled is true.
          Logger.Append(
              LogLevel.INFO,
              EmbeddedResourcesUtility.GetString("Logger_SESoftwareUpdateUtility_RegistrySearch_Msg", "Checking if the registry key \"{0}\" exists in \"{1}\".", CultureInfo.InvariantCulture),
              liveUpdateRegistryKeyPath,
              keyHive64.Name);

          // 'using' is used to ensure the method Dispose() is called, for cautiousness
          using (RegistryKey key = keyHive64.OpenSubKey(liveUpdateRegistryKeyPath))
          {
            // 'if' checks if the value is NULL
            if (key != null)
            {
              // A missing value comes back as null and is ignored, so the 32-bit view below still
              // gets a chance.
              Initialize(key.GetValue(xmlConfigDirectoryRegistryValueName));
            }
          }
        }
      }

      // 'using' is used to ensure the registry hive is closed after it is opened
      using (RegistryKey keyHive32 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
      {
        // 'if' ensures it is not "NULL" when calling close() using the above 'using'
        if (keyHive32 != null)
        {
          // On a 32-bit OS both views map to the same hive. The same key may then be read twice,
          // and the second read has no effect.
          Logger.Append(
              LogLevel.INFO,
              EmbeddedResourcesUtility.GetString("Logger_SESoftwareUpdateUtility_RegistrySearch_Msg", "Checking if the registry key \"{0}\" exists in \"{1}\".", CultureInfo.InvariantCulture),
              liveUpdateRegistryKeyPath,
              keyHive32.Name);

          // 'using' is used to ensure the method Dispose() is called, for cautiousness
          using (RegistryKey key = keyHive32.OpenSubKey(liveUpdateRegistryKeyPath))
          {
            // 'if' checks if the value is NULL
            if (key != null)
            {
              Initialize(key.GetValue(xmlConfigDirectoryRegistryValueName));
            }
          }
        }
      }
    }

    /// <summary>
    /// Initializes the specified key value.
    /// </summary>
    /// <param name="keyValue">The key value.</param>
    public void Initialize(object keyValue)
    {
      // First non-null value wins. Later calls cannot overwrite the folder path, so the order of
      // calls decides which registry view is used.
      if (!this.LiveUpdateInstalled && keyValue != null)
      {
        // The value's ToString is taken as is; no check is made that the folder exists.
        this.XmlConfigDirectoryPath = keyValue.ToString();
        this.LiveUpdateInstalled = true;
        Logger.Append(
            LogLevel.INFO,
            EmbeddedResourcesUtility.GetString("Logger_SESoftwareUpdateUtility_XmlConfigFolder_Msg", "The SESU brick is installed. The XML configuration folder is \"{0}\".", CultureInfo.InvariantCulture),
            this.XmlConfigDirectoryPath);
      }
    }
  }
}

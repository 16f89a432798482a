namespace JaldeMex.SoftwareUpdateXmlUtility
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using JaldeMex.Logging;

  /// <summary>
  /// Class that will hold the arguments of the command line.
  /// </summary>
  public class CommandArguments
  {
    /// <summary>
    /// Number of expected parameters.
    /// </summary>
    private readonly int expectedArguments = 11;

    /// <summary>
    /// Action identifier to remove the Software UPdate.
    /// </summary>
    private readonly string removeActionType = "-r";

    /// <summary>
    /// Action identifier to update or install the Software UPdate.
    /// </summary>
    private readonly string updateActionType = "-u";

    /// <summary>
    /// GUID identifier.
    /// </summary>
    private readonly string guidSwitch = "-g";

    /// <summary>
    /// Version identifier.
    /// </summary>
    private readonly string versionSwitch = "-v";

    /// <summary>
    /// Name part two identifier.
    /// </summary>
    private readonly string nameSwitch = "-n";

    /// <summary>
    /// Name part one identifier.
    /// </summary>
    private readonly string productSwitch = "-p";

    /// <summary>
    /// Name part three identifier.
    /// </summary>
    private readonly string typeSwitch = "-t";

    /// <summary>
    /// Initializes a new instance of the <see cref="CommandArguments" /> class.
    /// </summary>
    /// <param name="args">The arguments.</param>
    public CommandArguments(string[] args)
    {
      this.Args = new List<string>(args);
      this.Action = ActionType.Update;
      this.Guid = string.Empty;
      this.Name = string.Empty;
      this.Version = string.Empty;
    }

    /// <summary>
    /// Gets or sets the GUID.
    /// </summary>
    /// <value>
    /// The GUID.
    /// </value>
    public string Guid
    {
      get;
      private set;
    }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public string Name
    {
      get;
      private set;
    }

    /// <summary>
    /// Gets or sets the version.
    /// </summary>
    /// <value>
    /// The version.
    /// </value>
    public string Version
    {
      get;
      private set;
    }

    /// <summary>
    /// Gets or sets the action.
    /// </summary>
    /// <value>
    /// The action.
    /// </value>
    public ActionType Action
    {
      get;
      private set;
    }

    /// <summary>
    /// Gets or sets the process' parameters.
    /// </summary>
    /// <value>
    /// The arguments.
    /// </value>
    private List<string> Args
    {
      get;
      set;
    }

    /// <summary>
    /// Parses the specified args.
    /// Arguments: -r -g {3ECF3459-788C-41FA-BFD5-439F2D998ABF} -n Software -p UPdate -t Test -v 1.0.0.0
    /// </summary>
    public void Parse()
    {
      // Eleven tokens is one action switch plus five switch/value pairs, e.g. "-r -g X -n A -p B
      // -t C -v 1". Any other count is rejected before any token is read.
      if (this.Args.Count == expectedArguments)
      {
        int i = 0;

        string productSwitchArg = string.Empty;
        string nameSwitchArg = string.Empty;
        string typeSwitchArg = string.Empty;

        // Every switch that takes a value advances i past that value inside the loop body. Values
        // are therefore never tested as switches themselves.
        for (; i < this.Args.Count; i++)
        {
          if (this.Args[i] == this.removeActionType)
          {
            // puts the application in uninstall mode
            this.Action = ActionType.Remove;
          }
          else if (this.Args[i] == this.updateActionType)
          {
            // puts the application in update mode
            this.Action = ActionType.Update;
          }
          else if (this.Args[i] == this.guidSwitch)
          {
            // If a value switch is the last token, Args[++i] indexes past the end and throws
            // ArgumentOutOfRangeException.
            this.Guid = this.Args[++i];
          }
          else if (this.Args[i] == this.productSwitch)
          {
            // The -p value is kept apart from -n and -t so the three parts can be joined in a
            // fixed order below.
            productSwitchArg = this.Args[++i];
          }
          else if (this.Args[i] == this.nameSwitch)
          {
            nameSwitchArg = this.Args[++i];
          }
          else if (this.Args[i] == this.typeSwitch)
          {
            typeSwitchArg = this.Args[++i];
          }
          else if (this.Args[i] == this.versionSwitch)
          {
            this.Version = this.Args[++i];
          }
          else
          {
            // Any token that is not a known switch aborts parsing. This includes a value that
            // lands in switch position because of a missing or repeated switch.
            Logger.Append(
                LogLevel.ERROR,
                EmbeddedResourcesUtility.GetString("Logger_InvalidSwitchErrorMsg", "Invalid switch \"{0}\".", CultureInfo.InvariantCulture),
                this.Args[i]);

            string errorMsg = string.Format(
                CultureInfo.InvariantCulture,
                EmbeddedResourcesUtility.GetString("CommandArgumentsException_InvalidSwitchErrorMsg", "Invalid switch \"{0}\"", CultureInfo.InvariantCulture),
                this.Args[i]);
            // An exception thrown here leaves any properties already set in place. Name is still
            // empty at this point.
            throw new InvalidOperationException(errorMsg);
          }
        }

        // Merges all the name parts together into the name parameter
        this.Name = string.Format(
            CultureInfo.InvariantCulture,
            "{0}{1}{2}",
            productSwitchArg,
            nameSwitchArg,
            typeSwitchArg);

        this.LogDetails();
      }
      else
      {
        Logger.Append(
            LogLevel.ERROR,
            EmbeddedResourcesUtility.GetString("Logger_WrongArgumentCountErrorMsg", "Expecting \"{0}\" arguments and not \"{1}\" arguments.", CultureInfo.InvariantCulture),
            this.expectedArguments,
            this.Args.Count);

        string errorMsg = string.Format(
            CultureInfo.InvariantCulture,
            EmbeddedResourcesUtility.GetString("CommandArgumentsException_WrongArgumentCountErrorMsg", "Expecting \"{0}\" arguments and not \"{1}\" arguments", CultureInfo.InvariantCulture),
            this.expectedArguments,
            this.Args.Count);
        throw new ArgumentException(errorMsg);
      }

      // Runs only after the count check passed. Guid, Name and Version start as string.Empty, so
      // an omitted switch shows up here as a zero length.
      this.ValidateArguments();
    }

    /// <summary>
    /// Validates the arguments.
    /// </summary>
    private void ValidateArguments()
    {
      // Only emptiness is checked. The GUID's format is not validated, so any non-empty text is
      // accepted.
      if (this.Guid.Length <= 0)
      {
        Logger.Append(
            LogLevel.ERROR,
            EmbeddedResourcesUtility.GetString("Logger_ZeroLengthErrorMsg", "The parameter \"{0}\" cannot have a length of 0.", CultureInfo.InvariantCulture),
            "GUID");
        throw new ArgumentOutOfRangeException("GUID", EmbeddedResourcesUtility.GetString("CommandArgumentsException_ZeroLengthErrorMsg", "This parameter cannot have a length of 0", CultureInfo.InvariantCulture));
      }

      // Name is empty only if all three parts -p, -n and -t were empty or absent.
      if (this.Name.Length <= 0)
      {
        Logger.Append(
            LogLevel.ERROR,
            EmbeddedResourcesUtility.GetString("Logger_ZeroLengthErrorMsg", "The parameter \"{0}\" cannot have a length of 0.", CultureInfo.InvariantCulture),
            "Name");
        throw new ArgumentOutOfRangeException("Name", EmbeddedResourcesUtility.GetString("CommandArgumentsException_ZeroLengthErrorMsg", "This parameter cannot have a length of 0", CultureInfo.InvariantCulture));
      }

      if (this.Version.Length <= 0)
      {
        Logger.Append(
            LogLevel.ERROR,
            EmbeddedResourcesUtility.GetString("Logger_ZeroLengthErrorMsg", "The parameter \"{0}\" cannot have a length of 0.", CultureInfo.InvariantCulture),
            "Version");
        throw new ArgumentOutOfRangeException("Version", EmbeddedResourcesUtility.GetString("CommandArgumentsException_ZeroLengthErrorMsg", "This parameter cannot have a length of 0", CultureInfo.InvariantCulture));
      }
    }

    /// <summary>
    /// Logs the details.
    /// </summary>
    private void LogDetails()
    {
      Logger.Append(
          LogLevel.INFO,
          EmbeddedResourcesUtility.GetString("Logger_CommandArgument_LogDetail_Header", "The following arguments have been parsed:", CultureInfo.InvariantCulture));
      Logger.Append(
          LogLevel.INFO,
          EmbeddedResourcesUtility.GetString("Logger_CommandArgument_LogDetail_Action", "     - Action = {0}", CultureInfo.InvariantCulture),
          this.Action);
      Logger.Append(
          LogLevel.INFO,
          EmbeddedResourcesUtility.GetString("Logger_CommandArgument_LogDetail_GUID", "     - GUID = {0}", CultureInfo.InvariantCulture),
          this.Guid);
      Logger.Append(
          LogLevel.INFO,
          EmbeddedResourcesUtility.GetString("Logger_CommandArgument_LogDetail_Name", "     - Name = {0}", CultureInfo.InvariantCulture),
          this.Name);
      Logger.Append(
          LogLevel.INFO,
          EmbeddedResourcesUtility.GetString("Logger_CommandArgument_LogDetail_Version", "     - Version = {0}", CultureInfo.InvariantCulture),
          this.Version);
    }
  }
}

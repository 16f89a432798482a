/*
 * Gathers the provider's shared string constants: a registry key name, an environment variable
 * name, and, in the nested Actions class, action ids and group names. Action ids use an
 * "Area.Name" form with the prefixes Config, Project, License and PowerSCADA. Group names and
 * ActiveProjectEntity are bare words. All are const fields, so their values are copied into any
 * compiled code that references them. A changed value therefore takes effect elsewhere only after
 * that code is rebuilt.
 */
namespace JaldeMex.ConfigBrowseProvider
{
    public class Constants
    {
        /// <summary>
        /// The registry hive registry key
        /// </summary>
        public const string CitectVersionRegistryKey = "8.0";

        /// <summary>
        /// Holds only the variable's name; the variable's value has to be read from the process
        /// environment. Environment variable names on Windows match regardless of case.
        /// </summary>
        public const string CitectParentHwndEnvironmentVariable = "CITECTPARENTHWND";

        // Action are ids for invoking specific events on the providers
        public class Actions
        {
            /// <summary>
            /// Unlike the action ids below, this value has no dotted area prefix.
            /// </summary>
            public const string ActiveProjectEntity = "ActiveProject";

            // Project Actions
            public const string Compile = "Config.Compile";
            public const string Run = "Config.Run";
            public const string Options = "Config.Options";
            public const string GraphicsBuilder = "Config.GraphicsBuilder";
            public const string CicodeEditor = "Config.CicodeEditor";
            public const string EquipmentEditor = "Config.EquipmentEditor";
            public const string ProfileWizard = "Config.ProfileWizard";
            public const string Configurator = "Config.Configurator";
            public const string FindAndReplace = "Config.FindAndReplace";
            public const string FindAndReplaceStatus = "Config.FindAndReplaceStatus";
            public const string FindAndReplaceViewChanged = "Config.FindAndReplaceViewChanged";
            public const string ImportTags = "Config.ImportTags";
            public const string ExportTags = "Config.ExportTags";
            public const string RefreshTags = "Config.RefreshTags";
            public const string RefreshAllTags = "Config.RefreshAllTags";
            public const string NewDevice = "Config.NewDevice";
            public const string EditReport = "Config.EditReport";
            public const string GoToCicode = "Config.GoToCicode";
            public const string EquipGen = "Config.EquipGen";
            public const string Help = "Config.Help";
            public const string OpenDataFolder = "Config.OpenDataFolder";
            public const string OpenLogsFolder = "Config.OpenLogsFolder";
            public const string ShowAboutDialog = "Config.ShowAboutDialog";
            public const string OpenConfigFolder = "Config.OpenConfigFolder";
            public const string RuntimeManager = "Config.RuntimeManager";
            /// <summary>
            /// SetupEditor and ProjectSetupEditor end in the same "ComputerSetupEditor" suffix and
            /// differ only by prefix. Code that strips or ignores the prefix would treat them as
            /// one action.
            /// </summary>
            public const string SetupEditor = "Config.ComputerSetupEditor";
            public const string BrowseDataSources = "Config.BrowseDataSources";
            public const string OnSetDatabaseType = "Config.OnSetDatabaseType";

            // Citect Workspace ProjectActions
            public const string AddNewProject = "Project.AddNewProject";
            public const string AddProjectLink = "Project.AddProjectLink";
            public const string LinkProjectTree = "Project.LinkProjectTree";
            public const string RemoveProject = "Project.RemoveProject";
            public const string RemoveProjectLink = "Project.RemoveProjectLink";
            public const string UnlinkProjectTree = "Project.UnlinkProjectTree";
            public const string CopyProject = "Project.CopyProject";
            public const string ProjectPack = "Project.Pack";
            public const string ProjectPackWithIncludes = "Project.PackWithIncludes";
            public const string ProjectSetupEditor = "Project.ComputerSetupEditor";
            public const string ShowProjectProperties = "Project.ShowProjectProperties";
            public const string MigrationTool = "Project.MigrationTool";
            public const string WebDeploymentPreparation = "Project.WebDeploymentPreparation";
            public const string AsbDeploymentPreparation = "Project.AsbDeploymentPreparation";
            public const string BackupProject = "Project.BackupProject";
            public const string RestoreProject = "Project.RestoreProject";
            public const string ComputerSetupWizard = "Project.ComputerSetupWizard";

            // License Actions
            public const string LaunchLicenseManager = "License.LaunchLicenseManager";
            public const string LaunchLicenseServer = "License.LaunchLicenseServer";
            public const string LaunchSentinelKeyUpdate = "License.LaunchSentinelKeyUpdate";

            // PowerSCADA Actions
            public const string LaunchPowerScadaDeviceManager = "PowerSCADA.DeviceManager";
            public const string LaunchPowerScadaQuickStartWizard = "PowerSCADA.QuickStartWizard";
            public const string LaunchPowerScadaDeviceProfileEditor = "PowerSCADA.DeviceProfileEditor";
            public const string LaunchPowerScadaMigrationTool = "PowerSCADA.MigrationTool";
            public const string LaunchPowerScadaTemplateEditor = "PowerSCADA.TemplateEditor";
            public const string LaunchPowerScadaConfigurationUtility = "PowerSCADA.ConfifgurationUtility";
            public const string LaunchPowerScadaOneLineConfig = "PowerSCADA.OneLineConfigUtility";

            // Groupings
            public const string AddGroup = "Add";
            public const string BackupGroup = "Backup";
            /// <summary>
            /// CompileGroup and RunGroup match the last part of "Config.Compile" and "Config.Run"
            /// but never the whole string.
            /// </summary>
            public const string CompileGroup = "Compile";
            public const string EditGroup = "Edit";
            public const string RemoveGroup = "Remove";
            public const string RunGroup = "Run";
            public const string SetupGroup = "Setup";
            public const string FoldersGroup = "Folders";
            public const string DeploymentGroup = "Deployment";
            public const string ComputerSetupGroup = "ComputerSetup";

            /// <summary>
            /// This uses the "Project." prefix even though it is listed after the groupings.
            /// </summary>
            public const string SetActiveProject = "Project.SetActive";
        }
    }
}

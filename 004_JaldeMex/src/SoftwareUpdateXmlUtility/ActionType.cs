namespace JaldeMex.SoftwareUpdateXmlUtility
{
    /// <summary>
    /// Represents the available actions.
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// Removes the brick modules of a program assuming that it has been uninstalled.
        /// </summary>
        Remove = 0,

        /// <summary>
        /// Updates the brick modules of a program assuming that it has been installed or updated.
        /// </summary>
        Update = 1
    }
}

namespace JaldeMex.Logging {
    /// <summary>
    /// Represents the desired log level for the log file.
    /// </summary>
    public enum LogLevel
    {
        /// <summary>No level log.</summary>
        OFF,

        /// <summary>Error level log.</summary>
        ERROR,

        /// <summary>Warning level log.</summary>
        WARNING,

        /// <summary>Performance level log.</summary>
        PERF,

        /// <summary>Information level log.</summary>
        INFO,

        /// <summary>All levels log.</summary>
        ALL
    };
}

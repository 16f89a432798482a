namespace JaldeMex.FrmModel.Model {

    /// <summary>
    /// Index modes of the database file of a FORM: NONINDEX, INDEX or WRITEINDEXED.
    /// </summary>
    public enum IndexModes {

        /// <summary>
        ///     Sequential (ASCII) file.
        /// </summary>
        Nonindex,

        /// <summary>
        ///     Per index key for both read and write.
        /// </summary>
        Index,

        /// <summary>
        ///     Per index key for write hybridIndex for read.
        /// </summary>
        WriteIndexed
    }
}

namespace JaldeMex.FrmModel {

    /// <summary>
    ///     Block reader interface.
    /// </summary>
    public interface IBlockReader {
        /// <summary>
        ///     Try to read next block from the underlying data source (file, blob, etc).
        ///     If there are no more blocks to read, it returns false.
        /// </summary>
        /// <param name="block">block will be set if there are more blocks to read.</param>
        /// <returns>True if the block can be read.</returns>
        bool TryReadNext(out string block);
    }
}

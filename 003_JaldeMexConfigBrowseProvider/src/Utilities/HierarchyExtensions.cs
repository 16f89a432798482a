#region Using Directives

using JaldeMex.CitectIDE.Asb.Web.CommonV1;

#endregion

// ReSharper disable once CheckNamespace
namespace JaldeMex.ConfigBrowseProvider.Utilities
{
    public static class HierarchyExtensions
    {
        /// <summary>
        ///     Creates a new hierarchy that only contain the root node.
        /// </summary>
        /// <param name="hierarchy">The source hierarchy.</param>
        /// <returns>A new hierarchy that only contain the root node ff the source hierarchy.</returns>
        public static Hierarchy CopyWithoutChildren(this Hierarchy hierarchy)
        {
            // Only the root is copied; the source RootNode must not be null.
            return new Hierarchy
            {
                Name = hierarchy.Name,
                Namespace = hierarchy.Namespace,
                RootNode = hierarchy.RootNode.CopyWithoutChildren()
            };
        }
    }
}

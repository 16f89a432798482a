#region Using Directives

using System;
using System.Linq;

using JaldeMex.CitectIDE.Asb.Web.CommonV1;

#endregion

// ReSharper disable once CheckNamespace
namespace JaldeMex.ConfigBrowseProvider.Utilities
{
    public static class NodeExtensions
    {
        /// <summary>
        /// Creates a new node that copies source but does not have any children
        /// </summary>
        /// <param name="node">The source node</param>
        /// <returns>A new node that copies all the properties of source but does not have any children</returns>
        public static Node CopyWithoutChildren(this Node node)
        {
            // Cloneable entities are cloned so the copy does not share them; any other entity is
            // shared by reference.
            var cloneable = node.Entity as ICloneable;
            return new Node
            {
                Id = node.Id, 
                Name = node.Name,
                UniqueName = node.UniqueName, 
                EntityType = node.EntityType, 
                Entity = cloneable == null ? node.Entity : cloneable.Clone(), 
                Children = null
            };
        }

        /// <summary>
        /// Creates a new node which copies all of its properties from source with direct children that do not have any children
        /// </summary>
        /// <param name="node">The source node</param>
        /// <returns>A new node which copies all of its properties from source with direct children that do not have any children</returns>
        public static Node CopyWithDirectChildren(this Node node)
        {
            // Only one level of children is kept; each child's own children are dropped. A node
            // without children gives a copy whose Children is null, as CopyWithoutChildren does.
            var cloneable = node.Entity as ICloneable;
            return new Node
            {
                Id = node.Id, 
                Name = node.Name,
                UniqueName = node.UniqueName, 
                EntityType = node.EntityType, 
                Entity = cloneable == null ? node.Entity : cloneable.Clone(), 
                Children = node.Children?.Select(x => x.CopyWithoutChildren()).ToArray()
            };
        }
    }
}

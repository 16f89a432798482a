/*
 * Checks the browse-tree copy extensions, the string and version helpers and the process launcher
 * by their visible results. Tree builds a three-level chain: the root holds a cloneable entity and
 * the child holds a plain string entity. That lets the copy facts tell a cloned entity from a
 * shared reference. Each fact builds its own data, so none depends on another running first.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using JaldeMex.CitectIDE.Asb.Web.CommonV1;
using JaldeMex.ConfigBrowseProvider.Utilities;
using Xunit;

public class ConfigBrowseProviderTests
{
    private class Entity : ICloneable
    {
        /// <summary>
        /// Every call returns a new instance, so NotSame on the copied root's entity shows the copy
        /// went through Clone and did not keep the reference.
        /// </summary>
        public object Clone() => new Entity();
    }

    private static Node Tree()
    {
        var grandChild = new Node { Id = "3", Name = "Grand" };
        // A string is not ICloneable, so this entity is expected to reach the copy as the very
        // same reference.
        var child = new Node { Id = "2", Name = "Child", Entity = "shared", Children = new[] { grandChild } };
        return new Node { Id = "1", Name = "Root", UniqueName = "u1", EntityType = "Project", Entity = new Entity(), Children = new[] { child } };
    }

    [Fact]
    public void HierarchyCopyKeepsTheRootWithoutChildrenAndClonesItsEntity()
    {
        var hierarchy = new Hierarchy { Name = "Config", Namespace = "ns", RootNode = Tree() };

        var copy = hierarchy.CopyWithoutChildren();

        Assert.Equal(("Config", "ns"), (copy.Name, copy.Namespace));
        Assert.NotSame(hierarchy.RootNode, copy.RootNode);
        Assert.Equal(("1", "Root", "u1", "Project"), (copy.RootNode.Id, copy.RootNode.Name, copy.RootNode.UniqueName, copy.RootNode.EntityType));
        Assert.IsType<Entity>(copy.RootNode.Entity);
        Assert.NotSame(hierarchy.RootNode.Entity, copy.RootNode.Entity);
        // The root keeps its scalar fields, but Children becomes null rather than an empty array.
        Assert.Null(copy.RootNode.Children);
    }

    [Fact]
    public void CopyWithDirectChildrenKeepsOneLevelAndSharesOtherEntities()
    {
        var root = Tree();

        var copy = root.CopyWithDirectChildren();

        Assert.NotSame(root.Entity, copy.Entity);
        var child = Assert.Single(copy.Children);
        Assert.NotSame(root.Children[0], child);
        Assert.Equal("Child", child.Name);
        // The child is a new node that still points at the original child's entity.
        Assert.Same(root.Children[0].Entity, child.Entity);
        Assert.Null(child.Children);
        // The child's grandchild was dropped, so copying the child again yields null Children too.
        Assert.Null(child.CopyWithDirectChildren().Children);
    }

    [Fact]
    public void StringHelpers()
    {
        Assert.Equal("Cluster Default", ((string)null).GetDefaultIfEmptyOrNull("Cluster"));
        Assert.Equal("Cluster Default", "".GetDefaultIfEmptyOrNull("Cluster"));
        Assert.Equal(" ", " ".GetDefaultIfEmptyOrNull("Cluster"));
        // "b;A; a" trims to b, A, a; the two spellings of a differ only by case and come out once,
        // so the sorted result joined with "; " is "A; b".
        Assert.Equal("A; b", "b;A; a".GetTrimmedSortedStringByToken(";"));
        // Case-only duplicates collapse, keeping "Tag", the spelling met first.
        Assert.Equal(new[] { "Tag", "x" }, "Tag, tag ,x".GetTrimmedStringHashSetByToken(","));
        // The empty token between ";;" is dropped and the rest are trimmed.
        Assert.Equal(new[] { "a", "b" }, " a ;;b".GetTrimmedArrangedTokens(";"));
    }

    [Fact]
    public void ParseVersionTakesABareMajorOrADottedVersion()
    {
        Assert.Equal(new Version(8, 0), "8".ParseVersion());
        Assert.Equal(new Version(8, 10), "8.10".ParseVersion());
        Assert.Throws<ArgumentException>(() => "".ParseVersion());
    }

    [Fact]
    public void LaunchAppStartsAProgramInTheWorkingDirectory()
    {
        var directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(directory);
        var marker = Path.Combine(directory, "launched");

        // /bin/sh is given the folder as its working directory, so the relative file "launched" is
        // created there.
        Windows.LaunchApp(directory, "/bin/sh", "-c \"echo ok > launched\"");

        // LaunchApp returns without waiting, so the check polls up to 100 times at 100 ms, about
        // ten seconds.
        for (var i = 0; i < 100 && !File.Exists(marker); i++)
        {
            Thread.Sleep(100);
        }
        Assert.True(File.Exists(marker));
        Directory.Delete(directory, true);
    }
}

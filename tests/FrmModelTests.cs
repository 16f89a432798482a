/*
 * Exercises the form-definition pipeline: FrmReader splits a file into FORM blocks, and FrmParser
 * turns one block into an FrmFormDefinition with its fields. FrmExtensionParser reads extension
 * XML and checks it against a schema file next to the test assembly. Parse joins its lines with
 * "\n", so each case reads like a small form file. Field looks a field up by name and fails if the
 * name is missing or repeated. The assertions pin down header defaults, access modes, display
 * names taken from the NORMAL and EXTENDED sections, and cases tied to particular database files.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.Schema;
using JaldeMex.FrmModel.Model;
using JaldeMex.FrmModel.Parser;
using JaldeMex.FrmModel.Reader;
using Xunit;

public class FrmModelTests
{
    private static FrmFormDefinition Parse(params string[] lines)
    {
        return new FrmParser(string.Join("\n", lines)).GetFormDefinition();
    }

    private static FrmFieldDefinition Field(FrmFormDefinition form, string name)
    {
        // Single throws on zero or several matches, so every lookup also proves the name is unique
        // in the parsed form.
        return form.Fields.Single(f => f.Name == name);
    }

    [Fact]
    public void ReaderGivesEachFormBlockWithoutCommentsUpToTheNextHeader()
    {
        var path = Path.GetTempFileName();
        // The COMMAND block before the first FORM and the MENU block after the last FORM should
        // both be skipped. Lines starting with "!" should be left out of the returned text.
        File.WriteAllLines(path, new[]
        {
            "COMMAND \"Run\";", "! file comment",
            "FORM \"Menu1\", \"FILE1\";", "! field comment", "1: \"A\", 10, readonly;", "NORMAL \"A {1}\";",
            "FORM \"Menu2\", \"FILE2\";", "2: \"B\", 5, readwrite;",
            "MENU \"Tools\";", "1: \"junk\";"
        });
        var nl = Environment.NewLine;

        using (var reader = new FrmReader(path, Encoding.UTF8))
        {
            Assert.True(reader.TryReadNext(out var first));
            // Each block ends with Environment.NewLine after its last kept line and stops at the
            // next header, here the MENU line.
            Assert.Equal("FORM \"Menu1\", \"FILE1\";" + nl + "1: \"A\", 10, readonly;" + nl + "NORMAL \"A {1}\";" + nl, first);
            Assert.True(reader.TryReadNext(out var second));
            Assert.Equal("FORM \"Menu2\", \"FILE2\";" + nl + "2: \"B\", 5, readwrite;" + nl, second);
            // Once the blocks run out, TryReadNext returns false and sets its out value to null.
            Assert.False(reader.TryReadNext(out var none));
            Assert.Null(none);
        }

        File.Delete(path);
    }

    [Fact]
    public void ParserReadsHeaderFieldsAndDisplayNames()
    {
        var form = Parse(
            "FORM \"Tags\", \"Variable Tags\", \"ARGDIG\", WRITEINDEXED, KEY \"NAME\", \"CLUSTER\";",
            "1: \"NAME\", 79, readwrite;",
            "2: \"CLUSTER\", 16, readonly_foreign, \"CLUSTER|SERVER\", \"NAME\", \"TYPE=1\";",
            "3: \"ALMSTAT0\", 20, readonly;",
            "4: \"SPARE\", 8, readwrite;",
            "NORMAL \"Tag Name {1}",
            "Cluster {2}\"",
            "EXTENDED \"State {3}\";");

        Assert.Equal("Tags", form.MenuName);
        Assert.Equal("Variable Tags", form.TitleName);
        Assert.Equal("ARGDIG", form.DatabaseFileName);
        Assert.Equal(IndexModes.WriteIndexed, form.IndexMode);
        Assert.Equal(new[] { "NAME", "CLUSTER" }, form.KeyFields);
        // The header names no project column, yet the display name comes back as "PROJECT".
        Assert.Equal("PROJECT", form.ProjectColumnDisplayName);

        var name = Field(form, "NAME");
        // The text before {1} in NORMAL becomes the display name, and a place in NORMAL makes the
        // field basic and visible.
        Assert.Equal((1, 79, false, "Tag Name", true, false), (name.Index, name.MaxLength, name.Readonly, name.DisplayName, name.IsBasic, name.IsHidden));
        var cluster = Field(form, "CLUSTER");
        Assert.True(cluster.Readonly);
        // The pipe-separated source list "CLUSTER|SERVER" is split into two entries.
        Assert.Equal(new[] { "CLUSTER", "SERVER" }, cluster.LinkedSources);
        Assert.Equal(("NAME", "TYPE=1", "Cluster"), (cluster.LinkedField, cluster.LinkedFilter, cluster.DisplayName));
        var state = Field(form, "ALMSTAT0");
        // ALMSTAT0 sits only in EXTENDED, under "State", yet its display name is "(0) Off /
        // Normal", not text from the section.
        Assert.Equal(("(0) Off / Normal", false, false), (state.DisplayName, state.IsBasic, state.IsHidden));
        // SPARE is named in neither section, so it is hidden.
        Assert.True(Field(form, "SPARE").IsHidden);
    }

    [Fact]
    public void DisplaySectionsSpanSeveralQuotedLines()
    {
        // A section's quoted strings run over several lines until ";". NUMBER, which is in both
        // sections, counts as basic.
        var form = Parse(
            "FORM \"control\", \"CTRL\";",
            "1: \"NUMBER\", 10, readonly;",
            "2: \"NAME\", 35, readwrite;",
            "3: \"DESC\", 40, readwrite;",
            "NORMAL \"Number {1}\"",
            "\"Name {2}\" ;",
            "EXTENDED \"Number {1}\"",
            "\"Description {3}\" ;");

        Assert.Equal(("Name", true, false), (Field(form, "NAME").DisplayName, Field(form, "NAME").IsBasic, Field(form, "NAME").IsHidden));
        Assert.Equal(("Description", false, false), (Field(form, "DESC").DisplayName, Field(form, "DESC").IsBasic, Field(form, "DESC").IsHidden));
    }

    [Fact]
    public void ParserHeaderVariants()
    {
        var plain = Parse("FORM \"Menu\", \"FILE\";");
        // With only two strings the header gives menu and database file; the title is "" and the
        // index mode defaults to Nonindex.
        Assert.Equal(("Menu", "", "FILE", IndexModes.Nonindex), (plain.MenuName, plain.TitleName, plain.DatabaseFileName, plain.IndexMode));
        Assert.Empty(plain.KeyFields);
        Assert.Empty(plain.Fields);
        // With menu, title and file followed by INDEX, the mode is Index.
        Assert.Equal(IndexModes.Index, Parse("FORM \"Menu\", \"T\", \"FILE\", INDEX, KEY \"A\";").IndexMode);
        Assert.Equal(IndexModes.Nonindex, Parse("FORM \"Menu\", \"FILE\", NONINDEX;").IndexMode);
        // The parser rejects null text when it is constructed, before any parsing.
        Assert.Throws<ArgumentNullException>(() => new FrmParser(null));
    }

    [Fact]
    public void ParserAccessModesAndOptionalLinks()
    {
        var form = Parse(
            "FORM \"Menu\", \"FILE\";",
            "1: \"RO\", 1, readonly;",
            "2: \"ROF\", 2, readonly_foreign, \"SRC\", \"KEY\";",
            "3: \"RWF\", 3, readwrite_foreign, not_searchable;",
            "4: \"BTN\", 4, button_foreign;",
            "5: \"ODD\", 5, sometimes;",
            "EXTENDED \"\";");

        // ODD, with the unknown mode "sometimes", does not appear in the parsed fields.
        Assert.Equal(new[] { "RO", "ROF", "RWF", "BTN" }, form.Fields.Select(f => f.Name));
        // readonly and readonly_foreign give read-only fields; readwrite_foreign and
        // button_foreign do not.
        Assert.Equal(new[] { true, true, false, false }, form.Fields.Select(f => f.Readonly));
        // An empty EXTENDED section and no NORMAL section leave every field hidden.
        Assert.All(form.Fields, f => Assert.True(f.IsHidden));
        var linked = Field(form, "ROF");
        // An omitted filter becomes "", and RWF's not_searchable flag does not become a link
        // source.
        Assert.Equal(("SRC", "KEY", ""), (linked.LinkedSources.Single(), linked.LinkedField, linked.LinkedFilter));
        Assert.Empty(Field(form, "RWF").LinkedSources);
    }

    [Fact]
    public void UsersFormDropsRepeatedNamesAndPasswordFieldsUseTheResource()
    {
        var form = Parse(
            "FORM \"Users\", \"USERS\";",
            "1: \"NAME\", 16, readwrite;",
            "2: \"FULLNAME\", 64, readwrite;",
            "3: \"NAME\", 16, readwrite;",
            "4: \"GROUP\", 16, readwrite;",
            "5: \"PWD_VER\", 4, readonly;",
            "6: \"SEED\", 16, readonly;",
            "NORMAL \"Name {1} Version {5}\";");

        // The second NAME is dropped and the indexes renumber by position, so GROUP, declared as
        // 4, becomes 3.
        Assert.Equal(new[] { "NAME", "FULLNAME", "GROUP", "PWD_VER", "SEED" }, form.Fields.Select(f => f.Name));
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, form.Fields.Select(f => f.Index));
        var version = Field(form, "PWD_VER");
        // PWD_VER's display name is "1", not the "Version" text in NORMAL, and it is not basic
        // even though it appears there.
        Assert.Equal(("1", false, false), (version.DisplayName, version.IsBasic, version.IsHidden));
        // SEED appears in no section, yet it is visible and shows its own name.
        Assert.Equal(("SEED", false), (Field(form, "SEED").DisplayName, Field(form, "SEED").IsHidden));
    }

    [Fact]
    public void ErrlogGetsALinkedEntityIdAndEquipLosesTheDeviceStateLink()
    {
        var errlog = Parse("FORM \"Errors\", \"ERRLOG\";", "1: \"TIME\", 8, readonly;", "2: \"TEXT\", 80, readonly;");
        // An ERRLOG form gains LINKEDENTITYID one past its two declared fields: index 3,
        // int.MaxValue length, read-only and hidden.
        var linked = Field(errlog, "LINKEDENTITYID");
        Assert.Equal((3, int.MaxValue, true, true), (linked.Index, linked.MaxLength, linked.Readonly, linked.IsHidden));

        var equip = Parse("FORM \"Equipment\", \"EQUIP\";", "1: \"DEFSTATE\", 16, readwrite, \"STATES\", \"NAME\";");
        // In EQUIP, DEFSTATE's declared link to STATES is cleared, leaving no sources and an empty
        // linked field.
        Assert.Empty(Field(equip, "DEFSTATE").LinkedSources);
        Assert.Equal("", Field(equip, "DEFSTATE").LinkedField);
    }

    /// <summary>
    /// The schema is resolved from the test output folder, so FrmExtension.xsd must be copied
    /// there.
    /// </summary>
    private static readonly string SchemaPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FrmExtension.xsd");

    [Fact]
    public void ExtensionParserReadsKeysAndFieldsAgainstTheShippedSchema()
    {
        var document = XDocument.Parse(@"<Entities>
  <Entity ref=""Tag"">
    <KeyFields><FieldName>NAME</FieldName><FieldName>CLUSTER</FieldName></KeyFields>
    <Category ResourceId=""General"">
      <Field name=""NAME"" index=""1"" isBasic=""true"" readonly=""false""><Description ResourceId=""D1"" /><DefaultValue>x</DefaultValue></Field>
      <Field name=""TYPE""><Description ResourceId=""D2"" /><DefaultValue /><Enumeration><Item display=""Digital"" value=""DIGITAL"" /></Enumeration></Field>
    </Category>
    <Category ResourceId=""Alarm"">
      <Field name=""ALM"" index=""7"" filterable=""true"" sortable=""false""><Description ResourceId=""D3"" /><DefaultValue>0</DefaultValue></Field>
    </Category>
  </Entity>
  <Entity ref=""Other""><Category ResourceId=""C"" /></Entity>
</Entities>");
        var parser = new FrmExtensionParser(document, SchemaPath);

        // One tuple per entity that has the element; "Other" has no KeyFields, so only "Tag" comes
        // back.
        var keys = parser.GetFieldKeys("KeyFields").Single();
        Assert.Equal("Tag", keys.Item1);
        Assert.Equal(new[] { "NAME", "CLUSTER" }, keys.Item2);

        var fields = parser.GetFieldExtensions().ToList();
        // A missing index reads as -1, and DisplayIndex counts fields 0, 1, 2 across the entity's
        // categories in document order.
        Assert.Equal(new[] { 1, -1, 7 }, fields.Select(f => f.Index));
        Assert.Equal(new[] { 0, 1, 2 }, fields.Select(f => f.DisplayIndex));
        Assert.Equal(("Tag", "General", "D1", "x"), (fields[0].EntityRef, fields[0].CategoryResourceId, fields[0].DescriptionResourceId, fields[0].DefaultValue));
        // Absent boolean attributes stay null, while readonly="false" is read as false.
        Assert.Equal((true, (bool?)null, (bool?)null, false), (fields[0].IsBasic, fields[0].Filterable, fields[0].Sortable, fields[0].ReadOnly));
        Assert.Equal((true, false, (bool?)null), (fields[2].Filterable, fields[2].Sortable, fields[2].IsBasic));
        var item = fields[1].Enumeration.Single();
        Assert.Equal(("Digital", "DIGITAL"), (item.Display, item.Value));
        // A field with no Enumeration element gives an empty list, not null.
        Assert.Empty(fields[0].Enumeration);
    }

    [Theory]
    [InlineData(@"<Entities><Entity><Category ResourceId=""C"" /></Entity></Entities>")]
    [InlineData(@"<Entities><Entity ref=""E""><Category ResourceId=""C""><Field name=""F"" index=""one""><Description ResourceId=""D"" /><DefaultValue /></Field></Category></Entity></Entities>")]
    public void ExtensionParserRejectsADocumentThatBreaksTheSchema(string xml)
    {
        Assert.Throws<XmlSchemaValidationException>(() => new FrmExtensionParser(XDocument.Parse(xml), SchemaPath));
    }
}

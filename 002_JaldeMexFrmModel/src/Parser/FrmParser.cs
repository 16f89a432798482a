using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using JaldeMex.FrmModel.Model;

namespace JaldeMex.FrmModel.Parser {
    /// <summary>
    ///     Parser for getting FORM defenition from a string block which has the form structure defined as belows:
    ///     A form is declared by the header block as follows:<br />
    ///     FORM "control"<br />
    ///     "INDEX", KEY "NUMBER" ;<br />
    ///     1: "NUMBER", 10, readonly;<br />
    ///     2: "NAME" , 35, readwrite;<br />
    ///     NORMAL "NUMBER {1}"<br />
    ///     "NAME {2}" ;<br />
    ///     EXTENDED "NUMBER {1}"<br />
    ///     "NAME {2}" ;<br />
    ///     While the form defines the indexes into its associated database file like:<br />
    ///     FORM "ACrename" , "acR" ;<br />
    ///     "NONINDEX" ;<br />
    ///     1: "OldAbb" , 20, readonly ;<br />
    ///     2: "NewAbb" , 20, readonly ;<br />
    ///     NORMAL "Select an AC group to change:\n\n      {1}"<br />
    ///     "Change to the following name:\n\n      {2}" ;<br />
    ///     EXTENDED ""<br />
    ///     ;<br />
    /// </summary>
    public class FrmParser {
        /// <summary>
        /// The header must end with ';' and a file name is required; the title, index mode, KEY
        /// list and EDITFILE list are optional and must appear in this order.
        /// </summary>
        private const string FormHeaderPattern =
            @"^FORM[\s]+(?:""(?<menu_name>[^""]+)"")(?:,[\s]*(?:""(?<form_title>[^""]+)""))?,[\s]*(?:""(?<file_name>[\w][\w\s]*)"")(?:,[\s]*(?<index>WRITEINDEXED|INDEX|NONINDEX))?(?:,[\s]*(?:KEY[\s]+(?<key_columns>(?:""[\w]+"")(?:,[\s]*(?:""[\w]+""))*)))?(?:,[\s]*(?:EDITFILE[\s]+(?<edit_file>(?:""[\w]+"")(?:,[\s]*(?:""[\w]+""))*)))?;";

        /// <summary>
        /// Only the five listed access modes match, so a field line with any other mode is skipped
        /// silently. not_searchable is accepted but not captured.
        /// </summary>
        private const string FieldPattern =
            @"(?<column_id>[0-9]+):[\s]+(?:""(?<column_name>[\w][\w\s\-]*)""),[\s]*(?<max_length>[0-9]+),[\s]*(?<access_mode>readwrite_foreign|readonly_foreign|readonly|readwrite|button_foreign)(?:,[\s]*not_searchable)?(?:,[\s]*""(?<linked_sources>[^""]+)"",[\s]*""(?<linked_field>[^""]+)""(?:,[\s]*""(?<linked_filter>[^""]+)"")?)?";

        /// <summary>
        /// The display group takes every quoted string of the section, up to its ';'; the quotes
        /// left between them end a display name as a line break does.
        /// </summary>
        private const string NormalPattern = @"NORMAL[\s\n\r]*(?<display>(?:""[^""]*""[\s\n\r]*)+)";

        private const string ExtendedPattern = @"EXTENDED[\s\n\r]*(?<display>(?:""[^""]*""[\s\n\r]*)+)";

        /// <summary>
        /// Each "{n}" in a display string binds the text before it on the same line to column n,
        /// e.g. "NAME {2}" gives display name "NAME" for column 2.
        /// </summary>
        private const string FieldDisplayPattern = @"(?<display_name>[^""\{\}\n\r]*?)[\s]*\{(?<column_id>[0-9]+)[\s]*\}";

        private static readonly Regex formHeaderRegex =
            new Regex(FormHeaderPattern, RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private static readonly Regex fieldsRegex = new Regex(FieldPattern, RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private static readonly Regex normalRegex =
            new Regex(NormalPattern, RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

        private static readonly Regex extendedRegex =
            new Regex(ExtendedPattern, RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

        private static readonly Regex fieldDisplayRegex =
            new Regex(FieldDisplayPattern, RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private readonly string formBlock;

        /// <summary>
        ///     Constructs a FrmParser instance with the specified string block.
        /// </summary>
        /// <param name="formBlock">The specified string block.</param>
        /// <exception cref="System.ArgumentNullException">formBlock</exception>
        public FrmParser(string formBlock) {
            if (formBlock == null) {
                throw new ArgumentNullException(nameof(formBlock));
            }

            this.formBlock = formBlock;
        }

        /// <summary>
        ///     Returns the FORM definition parsed from the string block.
        /// </summary>
        /// <returns></returns>
        public FrmFormDefinition GetFormDefinition() {
            var form = ParseHeader();
            // The header is parsed first because its data file name is the formId used for
            // resource lookups and the per-form adjustments.
            form.Fields = ParseFields(form.DatabaseFileName);

            return form;
        }

        private static void UpdateFieldDefinitions(Match displayMatch, Dictionary<int, FrmFieldDefinition> fieldDefinitions,
            string formId, bool isBasic) {
            var displayGroup = displayMatch.Groups["display"].Value;
            for (var fieldMatch = fieldDisplayRegex.Match(displayGroup); fieldMatch.Success; fieldMatch = fieldMatch.NextMatch()) {
                var columnId = int.Parse(fieldMatch.Groups["column_id"].Value);
                var definitionDisplayName = fieldMatch.Groups["display_name"].Value;
                // Column ids with no field definition, and the ONBROWSE field, are left untouched.
                if (fieldDefinitions.TryGetValue(columnId, out var fieldDefinition) && fieldDefinition.Name != "ONBROWSE") {
                    // get displayName from resource file, if not exist, use the one in frm file
                    var displayName = FrmFieldsResource.ResourceManager.GetString(
                        $"{formId}.{fieldDefinition.Name}".ToUpperInvariant());
                    // The resource key is upper-cased "formId.FIELDNAME"; the display text from
                    // the form is only a fallback.
                    fieldDefinition.DisplayName = displayName ?? definitionDisplayName.Trim();
                    fieldDefinition.IsHidden = false;
                    if (isBasic) {
                        fieldDefinition.IsBasic = true;
                    }
                }
            }
        }

        private static void CustomAdjustFields(Dictionary<int, FrmFieldDefinition> fieldDefinitions, string formId) {
            //remove the blank field for `Users` form
            if (formId.Equals("USERS", StringComparison.OrdinalIgnoreCase)) {
                // Duplicate field names keep their first entry, and the remaining keys are
                // renumbered 1..n. Index drops by the same gap, e.g. keys 1,2,4 become 1,2,3 and
                // the field at key 4 gets Index 3.
                var distinctFieldDefinitions = fieldDefinitions.GroupBy(f => f.Value.Name).Select(f => f.First()).ToDictionary(f => f.Key, f => f.Value);
                fieldDefinitions.Clear();
                var currentIndex = 1;
                foreach (var fieldDefinition in distinctFieldDefinitions) {
                    if(fieldDefinition.Key > currentIndex) {
                        fieldDefinition.Value.Index -= (fieldDefinition.Key - currentIndex);
                    }

                    fieldDefinitions[currentIndex++] = fieldDefinition.Value;
                }
            }

            //add `Linked Entity Id`
            if (formId.Equals("ERRLOG", StringComparison.OrdinalIgnoreCase)) {
                // Max throws on an empty dictionary, so an ERRLOG form with no parsed fields fails
                // here.
                var maxIndex = fieldDefinitions.Max(f => f.Key) + 1;
                fieldDefinitions.Add(maxIndex,
                    new FrmFieldDefinition {
                        Index = maxIndex,
                        Name = "LINKEDENTITYID",
                        MaxLength = int.MaxValue,
                        Readonly = true,
                        LinkedSources = Enumerable.Empty<string>(),
                        LinkedField = string.Empty,
                        LinkedFilter = string.Empty,
                        IsHidden = true
                    });
            }

            //clear linked sources for `Device State`
            if (formId.Equals("EQUIP", StringComparison.OrdinalIgnoreCase)) {
                var def = fieldDefinitions.FirstOrDefault(f => f.Value.Name.Equals("DEFSTATE", StringComparison.OrdinalIgnoreCase))
                    .Value;
                if (def != null) {
                    def.LinkedSources = Enumerable.Empty<string>();
                    def.LinkedField = string.Empty;
                }
            }

            //PWD_VER and SEED IsBasic is false
            fieldDefinitions.Select(f => f.Value)
                .Where(def => def.Name == "PWD_VER" || def.Name == "SEED")
                .ToList().ForEach(def => {
                    def.IsBasic = false;
                    def.IsHidden = false;
                    // The lookup always uses the USERS resource prefix, whatever the current form
                    // is.
                    def.DisplayName = FrmFieldsResource.ResourceManager.GetString("USERS." + def.Name) ?? def.Name.Trim();
                });
        }

        /// <summary>
        ///     Returns the FORM header (with no Fields) parsed from the string block.
        /// </summary>
        /// <returns></returns>
        private FrmFormDefinition ParseHeader() {
            // A failed match is not checked, so a block without a valid header gives empty names
            // and Nonindex instead of an exception.
            var match = formHeaderRegex.Match(formBlock);
            var menuName = match.Groups["menu_name"].Value;
            var titleName = match.Groups["form_title"].Value;
            var dataBaseName = match.Groups["file_name"].Value;

            // An absent or unknown index keyword falls back to Nonindex, the same as an explicit
            // NONINDEX.
            var indexMode = match.Groups["index"].Value switch {
                "NONINDEX" => IndexModes.Nonindex,
                "WRITEINDEXED" => IndexModes.WriteIndexed,
                "INDEX" => IndexModes.Index,
                _ => IndexModes.Nonindex,
            };

            // With no KEY clause the group is empty and RemoveEmptyEntries yields no key fields
            // rather than one empty name.
            var keyColumns = match.Groups["key_columns"].Value.Split(new[] {
                ','
            }, StringSplitOptions.RemoveEmptyEntries);
            var keyFields = keyColumns.Select(k => k.Trim().Trim('\"'));

            return new FrmFormDefinition {
                MenuName = menuName,
                TitleName = titleName,
                DatabaseFileName = dataBaseName,
                ProjectColumnDisplayName = FrmFieldsResource.ResourceManager.GetString(".PROJECT"),
                IndexMode = indexMode,
                KeyFields = keyFields
            };
        }

        /// <summary>
        ///     Returns the set of FORM field definitions parsed from the string block.
        /// </summary>
        /// <returns></returns>
        private IEnumerable<FrmFieldDefinition> ParseFields(string formId) {
            var fieldDefinitions = new Dictionary<int, FrmFieldDefinition>();
            for (var match = fieldsRegex.Match(formBlock); match.Success; match = match.NextMatch()) {
                // A repeated column id overwrites the earlier definition, so the last one wins.
                var columnId = int.Parse(match.Groups["column_id"].Value);
                var columnName = match.Groups["column_name"].Value;
                var maxLength = match.Groups["max_length"].Value;
                var accessMode = match.Groups["access_mode"].Value;
                var isReadonly = accessMode switch {
                    "readonly" => true,
                    "readonly_foreign" => true,
                    _ => false,
                };

                // Linked sources are '|' separated; when none are given the result is an empty
                // array, not null.
                var linkedSources = match.Groups["linked_sources"].Value.Split(new[] {
                    '|'
                }, StringSplitOptions.RemoveEmptyEntries);
                var linkedField = match.Groups["linked_field"].Value;
                var linkedFilter = match.Groups["linked_filter"].Value;

                // Every field starts hidden and is shown only when a NORMAL or EXTENDED display
                // string references its column id.
                fieldDefinitions[columnId] = new FrmFieldDefinition {
                    Index = columnId,
                    Name = columnName,
                    MaxLength = int.Parse(maxLength),
                    Readonly = isReadonly,
                    LinkedSources = linkedSources,
                    LinkedField = linkedField,
                    LinkedFilter = linkedFilter,
                    IsHidden = true
                };
            }

            // NORMAL runs before EXTENDED; a field in both keeps IsBasic true, and its display
            // name is taken from the EXTENDED text.
            var normalMatch = normalRegex.Match(formBlock);
            if (normalMatch.Success) {
                UpdateFieldDefinitions(normalMatch, fieldDefinitions, formId, true);
            }

            var extendedMatch = extendedRegex.Match(formBlock);
            if (extendedMatch.Success) {
                UpdateFieldDefinitions(extendedMatch, fieldDefinitions, formId, false);
            }

            CustomAdjustFields(fieldDefinitions, formId);

            return fieldDefinitions.Values;
        }
    }
}

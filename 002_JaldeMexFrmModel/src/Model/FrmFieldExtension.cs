/*
 * Holds the extension data read for one Field element of an entity, as produced by
 * FrmExtensionParser.GetFieldExtensions; values absent from the XML stay null or take the parser's
 * defaults.
 */
namespace JaldeMex.FrmModel.Model
{
    using System.Collections.Generic;
    using JaldeMex.SCADASystem;

    public class FrmFieldExtension
    {
        public string EntityRef { get; set; }

        public int Index { get; set; }

        public int DisplayIndex { get; set; }

        public string Name { get; set; }

        public string CategoryResourceId { get; set; }

        public string DescriptionResourceId { get; set; }

        public string DefaultValue { get; set; }

        /// <summary>
        /// Null means the attribute was not given, as distinct from an explicit false; the same
        /// holds for Filterable, Sortable and ReadOnly.
        /// </summary>
        public bool? IsBasic { get; set; }

        public bool? Filterable { get; set; }

        public bool? Sortable { get; set; }

        public bool? ReadOnly { get; set; }

        public IEnumerable<EnumerationItem> Enumeration { get; set; }
    }
}

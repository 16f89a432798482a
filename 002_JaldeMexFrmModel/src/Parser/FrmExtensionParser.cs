/*
 * Reads a form extension XML document that the constructor validates against a schema before
 * storing it, so the parser never holds a document that failed validation. Both query methods walk
 * the Entity elements under the root and tag each result with the entity's ref attribute.
 * GetFieldKeys yields a field-name list per entity, and GetFieldExtensions flattens every Field of
 * every Category into FrmFieldExtension records. Both are iterators, so parse errors such as a bad
 * number or boolean surface only when the caller enumerates the result.
 */
namespace JaldeMex.FrmModel.Parser
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using System.Xml.Schema;

    using JaldeMex.SCADASystem;

    using JaldeMex.FrmModel.Model;

    public class FrmExtensionParser
    {
        private readonly XDocument document;

        /// <summary>
        /// schemaUri is loaded into a fresh XmlSchemaSet on every construction.
        /// </summary>
        public FrmExtensionParser(XDocument document, string schemaUri)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            if (schemaUri == null)
            {
                throw new ArgumentNullException("schemaUri");
            }
            var schemas = new XmlSchemaSet();
            // A null target namespace makes the set take the namespace declared inside the schema
            // itself.
            schemas.Add(null, schemaUri);
            // With no validation handler, Validate throws XmlSchemaValidationException on the
            // first error, so construction fails rather than storing an invalid document.
            document.Validate(schemas, null);
            this.document = document;
        }

        /// <summary>
        /// Entities without an elem child are skipped rather than yielded with an empty list; for
        /// example, elem "KeyFields" holding FieldName values A and B under entity E1 yields ("E1",
        /// [A, B]).
        /// </summary>
        public IEnumerable<Tuple<string, IList<string>>> GetFieldKeys(string elem)
        {
            XElement root = this.document.Root;
            if (root != null)
            {
                foreach (XElement entity in root.Elements("Entity"))
                {
                    // Read without a null check, so every Entity must carry a ref attribute.
                    string entityRef = entity.Attribute("ref").Value;
                    XElement keyFields = entity.Element(elem);
                    if (keyFields != null)
                    {
                        yield return new Tuple<string, IList<string>>(entityRef, keyFields.Elements("FieldName").Select(e => e.Value).ToList());
                    }
                }
            }
        }

        public IEnumerable<FrmFieldExtension> GetFieldExtensions()
        {
            XElement root = this.document.Root;
            if (root != null)
            {
                foreach (XElement entity in root.Elements("Entity"))
                {
                    string entityRef = entity.Attribute("ref").Value;
                    // Reset per entity but not per category; with two fields in the first category
                    // and one in the second, the DisplayIndex values are 0, 1, 2.
                    int displayIndex = 0;
                    foreach (XElement category in entity.Elements("Category"))
                    {
                        string categoryResourceId = category.Attribute("ResourceId").Value;
                        foreach (XElement field in category.Elements("Field"))
                        {
                            string fName = field.Attribute("name").Value;
                            XAttribute afIndex = field.Attribute("index");
                            // A missing index attribute becomes -1, while non-numeric text makes
                            // int.Parse throw FormatException.
                            int fIndex = afIndex == null ? -1 : int.Parse(afIndex.Value);
                            XAttribute aIsBasic = field.Attribute("isBasic");
                            bool? isBasic = null;
                            if (aIsBasic != null)
                            {
                                // bool.Parse accepts only "true" or "false" (ignoring case and
                                // surrounding white space), and the same applies to the three
                                // flags below.
                                isBasic = bool.Parse(aIsBasic.Value);
                            }

                            XAttribute aFilterable = field.Attribute("filterable");
                            bool? filterable = null;
                            if (aFilterable != null)
                            {
                                filterable = bool.Parse(aFilterable.Value);
                            }

                            XAttribute aSortable = field.Attribute("sortable");
                            bool? sortable = null;
                            if (aSortable != null)
                            {
                                sortable = bool.Parse(aSortable.Value);
                            }

                            XAttribute aReadOnly = field.Attribute("readonly");
                            bool? readOnly = null;
                            if (aReadOnly != null)
                            {
                                readOnly = bool.Parse(aReadOnly.Value);
                            }

                            // The Description element with a ResourceId attribute and the
                            // DefaultValue element are read without null checks, so every Field
                            // needs both.
                            string descriptionResourceId = field.Element("Description").Attribute("ResourceId").Value;
                            string defaultValue = field.Element("DefaultValue").Value;

                            // This list stays empty rather than null when there is no Enumeration
                            // element, so consumers can enumerate it directly.
                            List<EnumerationItem> enumItems = new List<EnumerationItem>();
                            XElement enumeration = field.Element("Enumeration");
                            if (enumeration != null)
                            {
                                var items = enumeration.Elements("Item");
                                enumItems.AddRange(items.Select(item => new EnumerationItem(item.Attribute("display").Value, item.Attribute("value").Value)));
                            }

                            yield return new FrmFieldExtension
                            {
                                EntityRef = entityRef,
                                Index = fIndex,
                                DisplayIndex = displayIndex++,
                                Name = fName,
                                CategoryResourceId = categoryResourceId,
                                DescriptionResourceId = descriptionResourceId,
                                DefaultValue = defaultValue,
                                IsBasic = isBasic,
                                Filterable = filterable,
                                Sortable = sortable,
                                ReadOnly = readOnly,
                                Enumeration = enumItems,
                            };
                        }
                    }
                }
            }
        }
    }
}

namespace JaldeMex.FrmModel.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// Describes one form. KeyFields and Fields are whatever sequences callers assign, and may be
    /// lazy.
    /// </summary>
    /// <remarks>FORM model class.</remarks>
    public class FrmFormDefinition
    {
        /// <summary>
        ///     Gets the name of a menu.
        /// </summary>
        /// <value>The name of the menu.</value>
        public string MenuName { get; set; }

        /// <summary>
        ///     Gets the name of a title.
        /// </summary>
        /// <value>The name of the title.</value>
        public string TitleName { get; set; }

        /// <summary>
        ///     Gets the name of the database file.
        /// </summary>
        /// <value>The name of the database file.</value>
        public string DatabaseFileName { get; set; }

        /// <summary>
        ///     Gets or sets the name of the project column display.
        /// </summary>
        /// <value>The name of the project column display.</value>
        public string ProjectColumnDisplayName { get; set; }

        /// <summary>
        ///     Gets the index mode of the database file.
        /// </summary>
        /// <value>The index mode.</value>
        public IndexModes IndexMode { get; set; }

        /// <summary>
        ///     Gets the key fields of a FORM.
        /// </summary>
        /// <value>The key fields.</value>
        public IEnumerable<string> KeyFields { get; set; }

        /// <summary>
        ///     Gets the field definitions of a FORM.
        /// </summary>
        /// <value>The fields.</value>
        public IEnumerable<FrmFieldDefinition> Fields { get; set; }
    }
}

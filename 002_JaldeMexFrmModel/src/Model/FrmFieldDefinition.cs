namespace JaldeMex.FrmModel.Model
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Describes one field of a form. LinkedSources, LinkedField and LinkedFilter are plain
    /// settable data; this class checks none of them against each other.
    /// </summary>
    /// <remarks>FORM field model class.</remarks>
    public class FrmFieldDefinition
    {
        /// <summary>
        ///     Gets the index of a FORM field.
        /// </summary>
        /// <value>The index.</value>
        public int Index { get; set; }

        /// <summary>
        ///     Gets the name of a FORM field.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        ///     Gets or sets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether this <see cref="FrmFieldDefinition" /> is basic.
        /// </summary>
        /// <value><c>true</c> if basic; otherwise, <c>false</c>.</value>
        public bool IsBasic { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether this <see cref="FrmFieldDefinition" /> is hidden.
        /// </summary>
        /// <value><c>true</c> if hidden; otherwise, <c>false</c>.</value>
        public bool IsHidden { get; set; }

        /// <summary>
        ///     Gets the maximum length of a FORM field.
        /// </summary>
        /// <value>The maximum length.</value>
        public int MaxLength { get; set; }

        /// <summary>
        ///     Gets a value indicating whether this <see cref="FrmFieldDefinition" /> is readonly.
        /// </summary>
        /// <value><c>true</c> if readonly; otherwise, <c>false</c>.</value>
        public bool Readonly { get; set; }

        /// <summary>
        ///     Gets the linked sources of a FORM field.
        /// </summary>
        /// <value>The linked sources.</value>
        public IEnumerable<string> LinkedSources { get; set; }

        /// <summary>
        ///     Gets the linked field of a FORM field.
        /// </summary>
        /// <value>The linked field.</value>
        public string LinkedField { get; set; }

        /// <summary>
        ///     Gets the linked filter of a FORM field.
        /// </summary>
        /// <value>The linked filter.</value>
        public string LinkedFilter { get; set; }
    }
}

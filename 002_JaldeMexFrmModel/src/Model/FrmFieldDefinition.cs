namespace JaldeMex.FrmModel.Model
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Describes one field of a form. LinkedSources, LinkedField and LinkedFilter are plain
    /// settable data; this class checks none of them against each other.
    /// </summary>
    public class FrmFieldDefinition
    {
        public int Index { get; set; }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public bool IsBasic { get; set; }

        public bool IsHidden { get; set; }

        public int MaxLength { get; set; }

        public bool Readonly { get; set; }

        public IEnumerable<string> LinkedSources { get; set; }

        public string LinkedField { get; set; }

        public string LinkedFilter { get; set; }
    }
}

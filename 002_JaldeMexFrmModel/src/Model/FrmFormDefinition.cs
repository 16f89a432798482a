namespace JaldeMex.FrmModel.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// Describes one form. KeyFields and Fields are whatever sequences callers assign, and may be
    /// lazy.
    /// </summary>
    public class FrmFormDefinition
    {
        public string MenuName { get; set; }

        public string TitleName { get; set; }

        public string DatabaseFileName { get; set; }

        public string ProjectColumnDisplayName { get; set; }

        public IndexModes IndexMode { get; set; }

        public IEnumerable<string> KeyFields { get; set; }

        public IEnumerable<FrmFieldDefinition> Fields { get; set; }
    }
}

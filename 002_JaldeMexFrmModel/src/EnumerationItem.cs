namespace JaldeMex.SCADASystem
{
    /// <summary>
    /// One allowed value of an enumerated field: the text shown and the value stored.
    /// </summary>
    public class EnumerationItem
    {
        public EnumerationItem(string display, string value)
        {
            Display = display;
            Value = value;
        }

        public string Display { get; }

        public string Value { get; }
    }
}

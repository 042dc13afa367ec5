namespace FireFormInterfaces
{
    /// <summary>
    /// One form field's name and value. A "#" in the name is followed by the slot number on the page.
    /// </summary>
    public class FieldData
    {
        public string Name { get; set; }

        public string Value { get; set; }

        public FieldData Clone()
        {
            return new FieldData { Name = Name, Value = Value };
        }
    }
}

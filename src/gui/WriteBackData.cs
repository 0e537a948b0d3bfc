namespace gui
{
    /// <summary>
    /// The current value of a subscriber, as one line of the CSV dump
    /// </summary>
    public class WriteBackData
    {
        public string Section;
        public string Name;
        public string Type;
        public string Value;

        /// <returns>True when the subscriber carries no data</returns>
        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(Type);
        }

        /// <returns>True when a value (or ERROR) came since the last reset</returns>
        public bool IsValid()
        {
            return Value != null;
        }
    }
}

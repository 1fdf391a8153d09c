namespace DeadShell
{
    /// <summary>
    /// A config table reader: TableKey names its table under Resources, ParseLine takes each row.
    /// </summary>
    public interface IConfigParser
    {
        string TableKey { get; }

        void ParseLine(string[] parsed, string currentHeader);
    }
}

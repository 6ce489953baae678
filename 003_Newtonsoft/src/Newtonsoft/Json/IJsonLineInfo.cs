namespace Newtonsoft.Json
{
    /// <summary>
    /// LineNumber and LinePosition are meaningful only when HasLineInfo returns true.
    /// </summary>
    public interface IJsonLineInfo
    {
        bool HasLineInfo();

        int LineNumber { get; }
        int LinePosition { get; }
    }
}

namespace Newtonsoft.Json
{
    /// <summary>
    /// Error is 0 and so the value of an unset field.
    /// </summary>
    public enum ReferenceLoopHandling
    {
        Error = 0,
        Ignore = 1,
        Serialize = 2
    }
}

namespace Newtonsoft.Json
{
    /// <summary>
    /// Ignore is 0 and so the value of an unset field.
    /// </summary>
    public enum MissingMemberHandling
    {
        Ignore = 0,
        Error = 1
    }
}

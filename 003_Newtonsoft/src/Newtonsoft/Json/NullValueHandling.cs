namespace Newtonsoft.Json
{
    /// <summary>
    /// Include is 0 and so the value of an unset field.
    /// </summary>
    public enum NullValueHandling
    {
        Include = 0,
        Ignore = 1
    }
}

namespace Newtonsoft.Json
{
    /// <summary>
    /// None is 0 and so the value of an unset field.
    /// </summary>
    public enum Formatting
    {
        None = 0,
        Indented = 1
    }
}

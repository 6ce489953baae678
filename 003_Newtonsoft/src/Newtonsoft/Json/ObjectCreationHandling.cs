namespace Newtonsoft.Json
{
    /// <summary>
    /// Auto is 0 and so the value of an unset field.
    /// </summary>
    public enum ObjectCreationHandling
    {
        Auto = 0,
        Reuse = 1,
        Replace = 2
    }
}

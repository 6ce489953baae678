namespace Newtonsoft.Json
{
    /// <summary>
    /// Values after Default are implicit, so their order fixes AllowNull at 1 and Always at 2.
    /// </summary>
    public enum Required
    {
        Default = 0,
        AllowNull,
        Always,
    }
}

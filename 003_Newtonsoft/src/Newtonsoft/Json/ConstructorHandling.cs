namespace Newtonsoft.Json
{
    /// <summary>
    /// Specifies the constructor handling when deserializing JSON into an .NET object.
    /// </summary>
    public enum ConstructorHandling
    {
        /// <summary>
        /// Use the default constructor.
        /// </summary>
        Default = 0,
        /// <summary>
        /// Allow the deserializer to use a non-public default constructor for any type if one doesn't exist on an object.
        /// </summary>
        AllowNonPublicDefaultConstructor = 1
    }
}

using System;

namespace Newtonsoft.Json
{
    /// <summary>
    /// Specifies handling options for the <see cref="JsonSerializer"/>.
    /// </summary>
    [Flags]
    public enum DefaultValueHandling
    {
        /// <summary>
        /// Include objects that have default values when serializing and deserializing objects.
        /// This is the default setting.
        /// </summary>
        Include = 0,
        /// <summary>
        /// Ignore objects that have default values when serializing and deserializing objects.
        /// </summary>
        Ignore = 1,
        /// <summary>
        /// Default value of the object is populated when serializing and deserializing objects.
        /// </summary>
        Populate = 2,
        /// <summary>
        /// Ignore objects that have default values when serializing and deserializing objects and
        /// populates default value when serializing and deserializing objects.
        /// </summary>
        IgnoreAndPopulate = Ignore | Populate
    }
}

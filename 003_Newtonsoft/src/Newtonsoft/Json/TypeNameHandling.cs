using System;

namespace Newtonsoft.Json
{
    /// <summary>
    /// Auto is a separate bit (4) and not part of All, which is Objects | Arrays = 3.
    /// </summary>
    [Flags]
    public enum TypeNameHandling
    {
        None = 0,
        Objects = 1,
        Arrays = 2,
        Auto = 4,
        All = Objects | Arrays
    }
}

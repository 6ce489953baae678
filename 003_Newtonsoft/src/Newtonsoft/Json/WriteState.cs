using System;

namespace Newtonsoft.Json
{
    /// <summary>
    /// Error is 0 and so the value of an unset field.
    /// </summary>
    public enum WriteState
    {
        Error = 0,
        Closed = 1,
        Object = 2,
        Array = 3,
        Constructor = 4,
        Property = 5,
        Start = 6
    }
}

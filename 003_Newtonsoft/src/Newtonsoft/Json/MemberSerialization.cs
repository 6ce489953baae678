namespace Newtonsoft.Json
{
    /// <summary>
    /// OptOut is first and thus 0, the value of an unset field; moving it changes the default mode.
    /// </summary>
    public enum MemberSerialization
    {
        /// <summary>
        /// All public members are serialized by default. Members can be excluded using <see cref="JsonIgnoreAttribute"/>.
        /// This is the default member serialization mode.
        /// </summary>
        OptOut,
        /// <summary>
        /// Only members with a <see cref="JsonPropertyAttribute"/> or <see cref="System.Runtime.Serialization.DataMemberAttribute"/>
        /// are serialized. This member serialization mode can also be set by marking the class with <see cref="System.Runtime.Serialization.DataContractAttribute"/>.
        /// </summary>
        OptIn
    }
}

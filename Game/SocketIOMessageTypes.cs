/// <summary>
/// The type(n) codes follow declaration order, so members must not be reordered.
/// </summary>
public enum SocketIOMessageTypes
{
    Disconnect,    // type(0): Disconnection    
    Connect,       // type(1): Connection
    Heartbeat,     // type(2): Heartbeat
    Message,       // type(3): Message
    JSONMessage,   // type(4): JSON Message
    Event,         // type(5): Event
    ACK,           // type(6): ACK
    Error,         // type(7): Error
    Noop           // type(8): Noop
}

namespace RENVOLOR.Network.Packets;

/// <summary>
/// The value type of a chat command parameter, as sent in the chat command list.
/// </summary>
public enum ChatCommandParameterType : byte
{
    String,
    Boolean,
    Byte,
    Short,
    UShort,
    Integer,
}

/*
 * Each method writes one character-selection or server-message packet into the connection's output
 * buffer inside a SendAsync callback and returns the number of bytes it wrote. The character list
 * and the server message have variable length: their span is sliced to GetRequiredSize, so the C2
 * header takes that size as its length. The create result and the entered-world packets take
 * exactly their fixed Length and clear it first.
 */
namespace RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// Sends the packets of the character selection and the server messages (see GameWorldPackets.refs.cs).
/// </summary>
public static class GameWorldConnectionExtensions
{
    public static ValueTask SendCharacterListAsync(this IConnection connection, string json)
        => connection.SendAsync(() =>
        {
            // Example: the JSON "[]" is 2 UTF-8 bytes, so it needs 2 + 1 + 5 = 8 bytes.
            var length = CharacterListRef.GetRequiredSize(json);
            _ = new CharacterListRef(connection.Output.GetSpan(length)[..length]) { Json = json };
            return length;
        });

    public static ValueTask SendCharacterCreateResultAsync(this IConnection connection, bool success, string name)
        => connection.SendAsync(() =>
        {
            var span = connection.Output.GetSpan(CharacterCreateResultRef.Length)[..CharacterCreateResultRef.Length];
            // Clearing first zeroes every byte the setters below leave unwritten.
            span.Clear();
            _ = new CharacterCreateResultRef(span) { Success = success, Name = name };
            return CharacterCreateResultRef.Length;
        });

    public static ValueTask SendEnteredWorldAsync(this IConnection connection, ushort map, byte x, byte y, string name)
        => connection.SendAsync(() =>
        {
            var span = connection.Output.GetSpan(EnteredWorldRef.Length)[..EnteredWorldRef.Length];
            // Clearing first zeroes every byte the setters below leave unwritten.
            span.Clear();
            _ = new EnteredWorldRef(span) { Map = map, X = x, Y = y, Name = name };
            return EnteredWorldRef.Length;
        });

    public static ValueTask SendServerMessageAsync(this IConnection connection, byte type, string message)
        => connection.SendAsync(() =>
        {
            // Example: "Hi" needs 2 + 1 + 6 = 9 bytes, which becomes the header length.
            var length = ServerMessageRef.GetRequiredSize(message);
            _ = new ServerMessageRef(connection.Output.GetSpan(length)[..length]) { Type = type, Message = message };
            return length;
        });
}

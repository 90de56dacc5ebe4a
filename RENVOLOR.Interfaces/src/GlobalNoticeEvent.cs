/*
 * Game event that carries a sender's message, with server id and UTC timestamp.
 */
namespace RENVOLOR.Interfaces;

public sealed record GlobalNoticeEvent(
	byte ServerId,
	DateTime TimestampUtc,
	string SenderName,
	string Message) : GameEvent(ServerId, TimestampUtc);

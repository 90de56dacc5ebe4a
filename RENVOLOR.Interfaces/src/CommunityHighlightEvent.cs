/*
 * Immutable GameEvent for one server's community highlight, with Kind, TextEn and TextVi.
 */
namespace RENVOLOR.Interfaces;

public sealed record CommunityHighlightEvent(byte ServerId, DateTime TimestampUtc, string Kind, string TextEn, string TextVi) : GameEvent(ServerId, TimestampUtc);

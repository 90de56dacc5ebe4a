/*
 * Event recording which character entered a game, on which server and when.
 */
using System;

namespace RENVOLOR.Interfaces
{
    /// <summary>
    /// ServerId and TimestampUtc are passed to the GameEvent base constructor.
    /// </summary>
    public sealed record PlayerEnteredGameEvent(byte ServerId, DateTime TimestampUtc, Guid CharacterId, string CharacterName) : GameEvent(ServerId, TimestampUtc);
}

/*
 * Immutable record holding a guild's runtime id, persistent id and name.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Pathfinding;
using System;

namespace RENVOLOR.GameLogic.CastleSiege.Actions;

internal sealed record CastleSiegeGuildReference(uint RuntimeId, Guid PersistentId, string Name);

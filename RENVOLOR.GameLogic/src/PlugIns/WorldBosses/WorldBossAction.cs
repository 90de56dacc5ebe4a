/*
 * Ties an action kind to a boss, a UTC time and an optional instance.
 */
using System;

namespace RENVOLOR.GameLogic.PlugIns.WorldBosses;

public sealed record WorldBossAction(WorldBossActionKind Kind, WorldBossDefinition Boss, DateTime AtUtc, string? InstanceId = null);

/*
 * Tracks one live world boss instance: server, map and coordinates, spawn and despawn times in
 * UTC, maximum health, and damage entries by key.
 */
using RENVOLOR.DataModel;

using System;
using System.Collections.Generic;

namespace RENVOLOR.GameLogic.PlugIns.WorldBosses;

public sealed class WorldBossAliveState
{
    public string BossId { get; set; } = string.Empty;
    public string InstanceId { get; set; } = string.Empty;
    public byte ServerId { get; set; }
    public short MapNumber { get; set; }
    public byte X { get; set; }
    public byte Y { get; set; }
    public DateTime SpawnedAtUtc { get; set; }
    public DateTime DespawnAtUtc { get; set; }
    public long MaximumHealth { get; set; }
    /// <summary>
    /// Keys compare ordinally, so keys that differ only in case stay separate entries.
    /// </summary>
    public Dictionary<string, WorldBossDamageEntry> Damage { get; set; } = new(StringComparer.Ordinal);
}

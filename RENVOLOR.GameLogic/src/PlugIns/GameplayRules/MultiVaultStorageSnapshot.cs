/*
 * Holds a money amount together with a list of item snapshots, as a plain data holder with no
 * behavior of its own.
 */
using System.Collections.Generic;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.GameplayRules;

public sealed class MultiVaultStorageSnapshot
{
    public int Money { get; set; }
    public List<MultiVaultItemSnapshot> Items { get; set; } = new();
}

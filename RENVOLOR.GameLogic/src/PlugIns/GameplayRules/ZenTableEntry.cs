/*
 * Per-map Zen range for the table Zen roll; inverted or negative bounds are normalized when the
 * roll is made.
 */
using System.ComponentModel.DataAnnotations;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.GameplayRules;

public sealed class ZenTableEntry
{
    public short MapNumber { get; set; }
    public int MinimumZen { get; set; } = 100;
    public int MaximumZen { get; set; } = 100;
}

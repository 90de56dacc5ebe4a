/*
 * One party size's experience percentage, as read by the party experience calculation.
 */
using System.ComponentModel.DataAnnotations;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.GameplayRules;

public sealed class PartyExpBonusEntry
{
    public int PartySize { get; set; }
    public int ExpPercent { get; set; } = 100;
    /// <summary>
    /// Zero or below falls back to ExpPercent even for mixed-class parties.
    /// </summary>
    public int DifferentClassesExpPercent { get; set; }
}

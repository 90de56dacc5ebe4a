/*
 * Declares an Errtel's number, pentagram element and (option index, level) pairs, plus a
 * rank-and-level extraction success rate record.
 */
using System.Collections.Generic;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;

public sealed record ErrtelInfo(
    short Number,
    PentagramElement Element,
    IReadOnlyList<(int OptionIndex, byte Level)> Options);

/// <summary>Extraction success rate for a rank and level.</summary>
public sealed class ErrtelExtractionRateSetting
{
    public byte Rank { get; set; }
    public byte Level { get; set; }
    public int Rate { get; set; }
}

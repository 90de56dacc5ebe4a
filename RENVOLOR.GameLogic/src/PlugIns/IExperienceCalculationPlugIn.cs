using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Plug-ins which are called when the experience of a kill is calculated; a plug-in may change it.
/// </summary>
[PlugInPoint("Experience calculation", "Plug-ins which are called when the experience of a kill is calculated; a plug-in may change it.")]
[Guid("7C2CA122-39DF-B789-2A43-BCA827AE5746")]
public interface IExperienceCalculationPlugIn
{
    /// <summary>
    /// Is called when the experience of a kill is calculated; a plug-in may change it.
    /// </summary>
    /// <param name="player">The player who gains the experience.</param>
    /// <param name="args">The arguments with the experience.</param>
    ValueTask CalculateExperienceAsync(Player player, ExperienceCalculationArgs args);
}

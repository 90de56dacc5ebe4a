namespace RENVOLOR.GameLogic.CastleSiege.Intelligence;
/// <summary>
/// Represents authoritative siege machine behavior.
/// </summary>
public sealed class CastleSiegeMachineIntelligence : CastleSiegeNpcIntelligenceBase
{
}

namespace RENVOLOR.GameLogic.CastleSiege.Intelligence;
/// <summary>
/// Represents authoritative gate state behavior.
/// </summary>
public sealed class CastleSiegeGateIntelligence : CastleSiegeNpcIntelligenceBase
{
}

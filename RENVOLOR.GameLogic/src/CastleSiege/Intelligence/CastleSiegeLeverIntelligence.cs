namespace RENVOLOR.GameLogic.CastleSiege.Intelligence;
/// <summary>
/// Represents authoritative gate lever behavior.
/// </summary>
public sealed class CastleSiegeLeverIntelligence : CastleSiegeNpcIntelligenceBase
{
}

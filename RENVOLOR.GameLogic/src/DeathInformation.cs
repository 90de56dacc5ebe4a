namespace RENVOLOR.GameLogic;

/// <summary>Details about who killed a character, with the final hit and the skill used.</summary>
public record DeathInformation(
    ushort KillerId,
    string KillerName,
    HitInfo FinalHit,
    short SkillNumber);

namespace RENVOLOR.GameLogic.PlugIns.BufferNpc
{
    /// <param name="EffectNumber">Magic effect number (db.Skills.Number).</param>
    /// <param name="NameEn">Short English label for the admin picker.</param>
    /// <param name="NameVi">Short Vietnamese label for the admin picker.</param>
    public sealed record BufferNpcBuffPreset(short EffectNumber, string NameEn, string NameVi);
}

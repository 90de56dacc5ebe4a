namespace RENVOLOR.GameLogic.PlugIns
{
  /// <summary>
  /// Mutable so a handler can set IsExempted, which starts false.
  /// </summary>
  public class PlayerKillPenaltyExemptionArgs
  {
    /// <summary>
    /// Gets or sets whether the penalty is exempted.
    /// </summary>
    public bool IsExempted { get; set; }
  }
}

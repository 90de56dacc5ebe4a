namespace RENVOLOR.GameLogic.PlugIns
{
  /// <summary>
  /// What the ping handler does with a client tick-count reading it can't trust at face value.
  ///
  /// <para>
  /// <see cref="Evaluate"/> is pure: the two tick counts and the server-side elapsed time in, a
  /// verdict out.
  /// </para>
  /// </summary>
  internal static class PingClockValidator
  {
    /// <summary>
    /// A client tick-count advance above this is treated as the client's counter having been reset
    /// or having wrapped, rather than as elapsed time.
    /// </summary>
    internal const double MaxPlausibleTickDeltaMs = 3600000;

    /// <param name="ClientElapsedMs">How far the client's own tick counter advanced.</param>
    /// <param name="IsClientAhead">
    /// The client ran the counter further than the server measured time passing.
    /// </param>
    /// <param name="IsClockReset">
    /// The counter jumped back, or implausibly far forward - the client restarted or wrapped.
    /// </param>
    internal readonly record struct Result(double ClientElapsedMs, bool IsClientAhead, bool IsClockReset);

    /// <param name="previousTickCount">The client's tick count at the previous ping.</param>
    /// <param name="currentTickCount">The client's tick count now.</param>
    /// <param name="serverElapsedMs">How long the server measured between the two pings landing.</param>
    /// <param name="toleranceMs">
    /// How far, in milliseconds, the client's count may run ahead of the server's before it counts
    /// as an inconsistency. Negative values are clamped to zero.
    /// </param>
    internal static Result Evaluate(uint previousTickCount, uint currentTickCount, double serverElapsedMs, double toleranceMs)
    {
      // One unchecked subtraction: a counter that wrapped past uint.MaxValue still yields the
      // elapsed ticks, while a counter that went back yields a huge advance.
      var clientElapsedMs = unchecked(currentTickCount - previousTickCount);

      // Checked first, so a reset is never also flagged as ahead. 3600000 ms is one hour. Example:
      // 4294967000 to 296 wraps to 592 ms, while going back 1000 gives 4294966296, a reset.
      if (clientElapsedMs > MaxPlausibleTickDeltaMs)
        return new(clientElapsedMs, IsClientAhead: false, IsClockReset: true);

      // Example: with server time 1000 ms and tolerance 200, an advance of 1201 ms or more is
      // ahead. A tolerance of -50 acts as 0.
      var isClientAhead = clientElapsedMs > serverElapsedMs + Math.Max(0, toleranceMs);
      return new(clientElapsedMs, isClientAhead, IsClockReset: false);
    }
  }
}

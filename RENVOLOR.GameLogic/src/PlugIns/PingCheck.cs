using RENVOLOR.GameLogic.Attributes;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlugIns
{
  /// <summary>
  /// Evaluates a client's ping against the server's clock and the server-side attack speed,
  /// logging inconsistencies without taking action.
  /// </summary>
  internal sealed class PingCheck
  {
    private readonly TimeProvider _timeProvider;

    public PingCheck(TimeProvider timeProvider) => _timeProvider = timeProvider;

    public void Evaluate(Player player, SpeedHackDetectConfiguration config, SpeedHackState state, uint tickCount, ushort attackSpeed)
    {
      var now = _timeProvider.GetTimestamp();

      double serverMs;
      PingClockValidator.Result clock;

      // Compare and rebase under one lock. Acting on or reporting a value read from `state` after the
      // lock is released would race with another thread committing a newer reading over it.
      lock (state.Lock)
      {
        // The first ping only records a baseline and returns without logging or checking attack
        // speed.
        if (state.LastPingTimestamp is not { } previousStamp
          || state.LastClientTickCount is not { } previousTickCount)
        {
          state.LastPingTimestamp = now;
          state.LastClientTickCount = tickCount;
          return;
        }

        // Measured from monotonic timestamps, so changes to the wall clock don't skew it.
        serverMs = _timeProvider.GetElapsedTime(previousStamp, now).TotalMilliseconds;
        clock = PingClockValidator.Evaluate(previousTickCount, tickCount, serverMs, config.PingClockToleranceMs);

        // Rebased on every reading, reset or not, so the next ping is compared only with this one.
        state.LastPingTimestamp = now;
        state.LastClientTickCount = tickCount;
      }

      // The baseline was already replaced inside the lock, so a reset needs no further handling.
      if (clock.IsClockReset)
      {
        player.Logger.LogDebug("Client tick count reset for player {0}: client advanced {1:F0}ms, server advanced {2:F0}ms. Resetting the ping baseline.",
          player.Name, clock.ClientElapsedMs, serverMs);
      }
      else if (clock.IsClientAhead)
      {
        player.Logger.LogDebug("Client clock inconsistency for player {0}: client advanced {1:F0}ms while the server advanced {2:F0}ms (tolerance {3}ms). Observe-only, no action taken.",
          player.Name, clock.ClientElapsedMs, serverMs, config.PingClockToleranceMs);
      }

      // The client announces its own effective attack speed; it's compared against the speed the
      // server computes and a mismatch is only logged.
      if (player.Attributes is { } attributes)
      {
        // A null attribute set skips only this check. The clock check above still ran.
        double computed = attributes[Stats.AttackSpeed];

        // The absolute difference is used, so reporting too low is logged as well as too high.
        if (Math.Abs(attackSpeed - computed) > config.PingAttackSpeedTolerance)
        {
          player.Logger.LogDebug("Client attack speed mismatch for player {0}: client reported {1}, server calculated {2:F0} (tolerance {3}). Observe-only, no action taken.",
            player.Name, attackSpeed, computed, config.PingAttackSpeedTolerance);
        }
      }
    }
  }
}

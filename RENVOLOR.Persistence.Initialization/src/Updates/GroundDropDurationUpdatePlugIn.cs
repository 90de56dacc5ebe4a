using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;

namespace RENVOLOR.Persistence.Initialization.Updates;

using System;

/// <summary>
/// Drop timers on the Season 6 start: a drop stays on the ground 20 seconds instead of 60, and zen
/// stays 15 seconds. A host who picked another drop time keeps it.
/// </summary>
[PlugIn]
[Display( Name = PlugInName, Description = PlugInDescription )]
[Guid( "B47E1D29-6A3C-4F85-8D10-2C9F5A7E3B64" )]
public class GroundDropDurationUpdatePlugIn : UpdatePlugInBase
{
    /// <summary>
    /// Shown both through the Display attribute and the Name and Description overrides, so editing
    /// these constants changes both.
    /// </summary>
    internal const string PlugInName = "Drops on the ground: items 20 s, zen 15 s";
    internal const string PlugInDescription = "Items stay 20 seconds on the ground instead of 60; zen 15 seconds.";

    /// <inheritdoc />
    public override string Name => PlugInName;

    /// <inheritdoc />
    public override string Description => PlugInDescription;

    /// <inheritdoc />
    public override string DataInitializationKey => DataInitialization.Id;

    /// <inheritdoc />
    public override bool IsMandatory => true;

    /// <inheritdoc />
    public override DateTime CreatedAt => new( 2026, 11, 20, 15, 0, 0, DateTimeKind.Utc );

    /// <inheritdoc />
    protected override ValueTask ApplyAsync( IContext context, GameConfiguration gameConfiguration )
    {
      // Only the season default (60 s); a time the host chose is kept.
      if ( gameConfiguration.ItemDropDuration == TimeSpan.FromSeconds( 60 ) )
      {
        // A second run changes nothing: once the value is 20 s it no longer matches 60 s.
        gameConfiguration.ItemDropDuration = TimeSpan.FromSeconds( 20 );
      }

      // Zen is 15 seconds in Season 6; only fill in what the data left unset.
      if ( gameConfiguration.MoneyDropDuration <= TimeSpan.Zero )
      {
        // A negative duration counts as unset too; any positive value, even one below 15 s, stays.
        gameConfiguration.MoneyDropDuration = TimeSpan.FromSeconds( 15 );
      }

      return ValueTask.CompletedTask;
    }
}

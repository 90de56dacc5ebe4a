/*
 * Registers a mandatory update plug-in that adds the arena herald to a game configuration whose
 * initialization key matches the one used by this data initialization. ApplyAsync runs the arena
 * herald initializer against the given context and configuration and finishes synchronously.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;
using RENVOLOR.PlugIns;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Adds the arena herald by running the <see cref="RenvolorArenaHeraldInitializer"/>.
/// </summary>
[PlugIn]
[Display(Name = nameof(PlugInResources.AddArenaHeraldUpdatePlugIn_Name), Description = nameof(PlugInResources.AddArenaHeraldUpdatePlugIn_Description), ResourceType = typeof(PlugInResources))]
[Guid("A3E58C21-7D46-4F9B-8E15-2C6B9F0D4A71")]
public class AddArenaHeraldUpdatePlugIn : UpdatePlugInBase
{
    /// <inheritdoc />
    public override string Name => PlugInResources.AddArenaHeraldUpdatePlugIn_Name;

    /// <inheritdoc />
    public override string Description => PlugInResources.AddArenaHeraldUpdatePlugIn_Description;

    /// <inheritdoc />
    public override string DataInitializationKey => DataInitialization.Id;

    /// <inheritdoc />
    public override bool IsMandatory => true;

    /// <inheritdoc />
    public override DateTime CreatedAt => new DateTime(2026, 11, 20, 11, 30, 0, DateTimeKind.Utc);

    /// <inheritdoc />
    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        // The initializer works on the passed context and configuration, so any changes it makes
        // are part of this update's work.
        new RenvolorArenaHeraldInitializer(context, gameConfiguration).Initialize();
        // Nothing is awaited, so an already completed task is returned.
        return ValueTask.CompletedTask;
    }
}

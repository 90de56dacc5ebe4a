using RENVOLOR.GameLogic.NPC;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Base class of a talk plug-in which handles the talk to one NPC, identified by its number.
/// </summary>
public abstract class NpcTalkPlugInBase : IPlayerTalkToNpcPlugIn, ISupportCustomConfiguration<NpcTalkConfiguration>
{
    /// <summary>
    /// Gets or sets the configuration: the NPC this plug-in handles, if it names another than <see cref="DefaultNpcNumber"/>.
    /// </summary>
    public NpcTalkConfiguration? Configuration { get; set; }

    /// <summary>
    /// Gets the number of the NPC this plug-in handles.
    /// </summary>
    public abstract short DefaultNpcNumber { get; }

    /// <summary>
    /// Determines whether the specified npc is the one this plug-in handles.
    /// </summary>
    /// <param name="npc">The npc.</param>
    /// <returns><see langword="true"/> if the npc's definition has the number of the configured NPC, else of <see cref="DefaultNpcNumber"/>.</returns>
    public bool IsConfiguredNpc(NonPlayerCharacter npc) => npc.Definition?.Number == this.NpcNumber;

    /// <summary>
    /// Gets the number of the NPC this plug-in handles: the configured one, else <see cref="DefaultNpcNumber"/>.
    /// </summary>
    public short NpcNumber => this.Configuration?.NpcDefinition?.Number ?? this.DefaultNpcNumber;

    /// <summary>
    /// Creates the default configuration of this plug-in: the NPC definition of <see cref="DefaultNpcNumber"/>
    /// in the game configuration.
    /// </summary>
    /// <param name="gameConfiguration">The game configuration.</param>
    /// <returns>The default configuration.</returns>
    public NpcTalkConfiguration CreateDefaultConfig(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration) => new()
    {
        NpcDefinition = gameConfiguration.Monsters.FirstOrDefault(monster => monster.Number == this.DefaultNpcNumber),
    };

    /// <inheritdoc />
    public async ValueTask PlayerTalksToNpcAsync(Player player, NonPlayerCharacter npc, NpcTalkEventArgs eventArgs)
    {
        if (this.IsConfiguredNpc(npc))
        {
            await this.PlayerTalksToConfiguredNpcAsync(player, npc, eventArgs).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Executed when a player talks to the NPC of this plug-in.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="npc">The npc.</param>
    /// <param name="eventArgs">The event arguments.</param>
    protected abstract ValueTask PlayerTalksToConfiguredNpcAsync(Player player, NonPlayerCharacter npc, NpcTalkEventArgs eventArgs);
}

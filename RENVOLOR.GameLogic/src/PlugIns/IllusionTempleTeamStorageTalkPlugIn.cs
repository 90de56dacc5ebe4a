using RENVOLOR.GameLogic.MiniGames;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Common behaviour of the Illusion Temple team storage NPCs (383 alliance, 384 illusion).
/// The storages are only reachable from inside the Illusion Temple, i.e. through a live
/// <see cref="IllusionTempleContext"/>.
/// </summary>
public abstract class IllusionTempleTeamStorageTalkPlugInBase : NpcTalkPlugInBase
{
    protected override async ValueTask PlayerTalksToConfiguredNpcAsync(Player player, NonPlayerCharacter npc, NpcTalkEventArgs eventArgs)
    {
        // Outside an Illusion Temple the event is left unhandled, so other talk handling can still
        // run.
        if (player.CurrentMiniGame is not IllusionTempleContext context)
            return;

        // The NPC number is passed through so the context can tell the alliance storage from the
        // illusion storage.
        eventArgs.HasBeenHandled = true;
        await context.TalkToNpcTeamStorageAsync(npc.Definition.Number, player).ConfigureAwait(false);
    }
}

/// <summary>NPC 383 — the storage of the alliance team.</summary>
[PlugIn]
[Display(Name = nameof(PlugInResources.IllusionTempleAllianceStorageTalkPlugIn_Name), Description = nameof(PlugInResources.IllusionTempleAllianceStorageTalkPlugIn_Description), ResourceType = typeof(PlugInResources))]
[Guid("7F4C09B5-28EA-4D63-8C1F-6B0A95E3D472")]
public class IllusionTempleAllianceStorageTalkPlugIn : IllusionTempleTeamStorageTalkPlugInBase
{
    /// <summary>
    /// Default NPC number for the alliance storage. The configured number may differ.
    /// </summary>
    internal const short AllianceItemStorageNumber = 383;

    /// <inheritdoc />
    public override short DefaultNpcNumber { get => AllianceItemStorageNumber; }
}

/// <summary>NPC 384 — the storage of the illusion team.</summary>
[PlugIn]
[Display(Name = nameof(PlugInResources.IllusionTempleIllusionStorageTalkPlugIn_Name), Description = nameof(PlugInResources.IllusionTempleIllusionStorageTalkPlugIn_Description), ResourceType = typeof(PlugInResources))]
[Guid("C62B8D14-9F30-4A75-B5E8-1D47A0C396FB")]
public class IllusionTempleIllusionStorageTalkPlugIn : IllusionTempleTeamStorageTalkPlugInBase
{
    /// <summary>
    /// Default NPC number for the illusion storage. The configured number may differ.
    /// </summary>
    internal const short IllusionItemStorageNumber = 384;

    /// <inheritdoc />
    public override short DefaultNpcNumber { get => IllusionItemStorageNumber; }
}

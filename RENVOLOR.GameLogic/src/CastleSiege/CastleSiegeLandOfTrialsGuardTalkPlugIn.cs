/*
 * Answers a talk with the NPC whose default number is 220 by showing the hunt zone guard view with
 * an access type and fee. It acts only while the siege configuration is enabled and the player is
 * on the siege map. It then asks the tax provider about the player's guild, ranks the access type
 * and clamps the hunt tax before sending the view.
 */
namespace RENVOLOR.GameLogic.CastleSiege;

using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.Views.CastleSiege;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

/// <summary>
/// Talk plug-in for the Land of Trials Guard (NPC code 220).
/// Provides the Hunt Zone tax interface.
/// </summary>
[PlugIn]
[Display(Name = nameof(PlugInResources.CastleSiegeLandOfTrialsGuardTalkPlugIn_Name), Description = nameof(PlugInResources.CastleSiegeLandOfTrialsGuardTalkPlugIn_Description), ResourceType = typeof(PlugInResources))]
[Guid("3E2AD5FD-E5D0-4464-91EE-70DF686BBB6A")]
public sealed class CastleSiegeLandOfTrialsGuardTalkPlugIn : NpcTalkPlugInBase
{
    // NPC 220 — Land of Trials Guard.
    internal const short GuardNumber = 220;

    /// <summary>
    /// One provider per plug-in instance, used for both guild checks.
    /// </summary>
    private readonly CastleSiegeTaxProvider _taxProvider = new();

    /// <inheritdoc />
    public override short DefaultNpcNumber => GuardNumber;

    /// <inheritdoc />
    protected override async ValueTask PlayerTalksToConfiguredNpcAsync(Player player, NonPlayerCharacter npc, NpcTalkEventArgs eventArgs)
    {
        var context = player.GetCastleSiegeContext();
        // A player with no current map fails the map comparison and returns, leaving the event
        // unhandled.
        if (context is not { Configuration.Enabled: true }
            || player.CurrentMap?.Definition.Number != context.Configuration.CastleSiegeMapDefinition?.Number)
        {
            return;
        }

        eventArgs.HasBeenHandled = true;
        eventArgs.LeavesDialogOpen = true;

        // Determine player's access level to the Hunt Zone.
        bool isOwnerMaster = await _taxProvider.IsOwnerGuildMasterAsync(player, context).ConfigureAwait(false);
        // The short-circuit treats a guild master as an owner member without a second lookup.
        bool isCastleOwnerMember = isOwnerMaster
            || await _taxProvider.IsCastleOwnerMemberAsync(player, context).ConfigureAwait(false);

        // An unoccupied castle yields Failed whatever the guild; otherwise master outranks
        // alliance member, which outranks guest.
        var accessType = !context.SiegeData.IsOccupied
            ? CastleSiegeHuntZoneAccessType.Failed
            : isOwnerMaster
                ? CastleSiegeHuntZoneAccessType.OwnerGuildMaster
                : isCastleOwnerMember
                    ? CastleSiegeHuntZoneAccessType.OwnerAllianceMember
                    : CastleSiegeHuntZoneAccessType.Guest;

        // Keeps the shown rate between zero and the maximum, so a stored rate of -5 is shown as 0.
        var huntTaxRate = Math.Clamp(context.SiegeData.TaxHunt, 0, CastleSiegeTaxProvider.MaximumHuntTax);
        // Guests and the owner guild master see the rate; alliance members and Failed see 0, so a
        // rate of 10 under Failed shows a fee of 0.
        int fee = accessType is CastleSiegeHuntZoneAccessType.Guest or CastleSiegeHuntZoneAccessType.OwnerGuildMaster
            ? huntTaxRate
            : 0;

        await player.InvokeViewPlugInAsync<ICastleSiegeHuntZoneGuardInfoPlugIn>(p =>
            p.ShowHuntZoneGuardInfoAsync(accessType, context.SiegeData.IsHuntZoneEnabled, fee, CastleSiegeTaxProvider.MaximumHuntTax, CastleSiegeTaxProvider.GetHuntZoneBaseFee())).ConfigureAwait(false);
    }
}

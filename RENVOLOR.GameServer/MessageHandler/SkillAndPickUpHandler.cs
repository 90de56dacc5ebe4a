namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlayerActions.Skills;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.ActivityLog;
using RENVOLOR.GameLogic.PlugIns.Arena;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.Interfaces;
using RENVOLOR.Network.Packets.ClientToServer;
using RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// The skill and the pick-up of a player in the world. A learned skill is cast at the player of the given name on the
/// player's map (the caster, too), else at the nearest living monster of the given number there: by the
/// <see cref="ITargetedSkillPlugin"/> of the skill, else as an attack (<see cref="SkillAttack.AttackAsync"/>); the answer
/// is a line with the target's health and the caster's experience.
/// The pick-up takes the item or money which lies nearest to the player on its map.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddSkillAndPickUpHandlers(Dictionary<(byte Code, byte SubCode), Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
    {
        handlers[(SkillRequestRef.Code, SkillRequestRef.SubCode)] = async (player, packet) =>
        {
            if (packet.Length < SkillRequestRef.Length || player.CurrentMap is not { } map)
            {
                return;
            }

            SkillRequestRef request = packet.Span;
            var (skillNumber, targetNumber, targetName) = (request.SkillNumber, request.TargetNumber, request.TargetName);
            IAttackable? target = targetName.Length > 0
                ? map.Objects.OfType<Player>().FirstOrDefault(p => p.Name == targetName)
                : map.GetAttackableNpcs()
                    .Where(n => n.IsAlive && n.Definition.Number == targetNumber)
                    .MinBy(n => n.Position.EuclideanDistanceSquaredTo(player.Position));
            if (target is null || player.SkillList?.GetSkill(skillNumber) is null)
            {
                return;
            }

            if (player.GameContext.PlugInManager.GetStrategy<short, ITargetedSkillPlugin>((short)skillNumber) is { } skillPlugIn)
            {
                await skillPlugIn.PerformSkillAsync(player, target, skillNumber).ConfigureAwait(false);
            }
            else
            {
                await SkillAttack.AttackAsync(player, target, skillNumber).ConfigureAwait(false);
            }

            await player.Connection.SendServerMessageAsync(
                (byte)MessageType.Information,
                $"skill {skillNumber} at {target}: health {(int)target.Attributes[Stats.CurrentHealth]}, experience {player.SelectedCharacter?.Experience}").ConfigureAwait(false);
        };
        handlers[(PickUpRequestRef.Code, PickUpRequestRef.SubCode)] = async (player, _) =>
        {
            if (player.CurrentMap is not { } map || player.Inventory is not { } inventory || await ArenaRules.RefuseAsync(player, ArenaRules.Action.PickUp).ConfigureAwait(false))
            {
                return;
            }

            var dropped = map.Objects.Where(o => o is DroppedItem or DroppedMoney).MinBy(o => o.Position.EuclideanDistanceSquaredTo(player.Position));
            if (dropped is DroppedMoney money && await money.TryPickUpByAsync(player).ConfigureAwait(false))
            {
                await player.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(p => p.UpdateMoneyAsync()).ConfigureAwait(false);
            }
            else if (dropped is DroppedItem item)
            {
                var stacks = inventory.Items.ToList();
                if (await item.TryPickUpByAsync(player).ConfigureAwait(false) is not { } picked)
                {
                    return;
                }

                // A stack which took the item shows its new durability itself.
                if (!stacks.Contains(picked))
                {
                    await player.InvokeViewPlugInAsync<IItemAppearPlugIn>(p => p.ItemAppearAsync(picked)).ConfigureAwait(false);
                }

                ActivityLogPlugIn.Get(player.GameContext)?.RecordPickup(player, item.Item, map.Definition.Name.ToString() ?? string.Empty, stacks.Contains(picked) ? picked : null);
                await GameLogic.PlugIns.Talismans.TalismanPlugIn.RefreshAsync(player).ConfigureAwait(false);
            }
        };
    }
}

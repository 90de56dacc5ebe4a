/*
 * Handles the /partypass chat command by taking the text after the first space and passing it to
 * the party options plug-in, which does the work. The typed-argument path from the base class is
 * not used.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.PartyOptions;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands
{
    [Guid("1D9C4B60-3F2A-48E7-A112-8C6F5E4D2099")]
    [PlugIn]
    [Display(
        Name = "Party password command (/partypass)",
        Description = "Lets players set a party password or join a party by password with /partypass.")]
    [ChatCommandHelp("/partypass", typeof(AccountSafetyChatCommandArgs), CharacterStatus.Normal)]
    public class PartyPassChatCommandPlugIn : ChatCommandPlugInBase<AccountSafetyChatCommandArgs>
    {
        private const string Command = "/partypass";

        public override string Key => Command;

        public override CharacterStatus MinCharacterStatusRequirement => CharacterStatus.Normal;

        public override async ValueTask HandleCommandAsync(Player player, string command)
        {
            var plugin = PartyOptionsPlugIn.Get(player.GameContext);
            // With no party options plug-in or no configuration, the command is ignored without a
            // reply.
            if (plugin is null || plugin.Configuration is null)
            {
                return;
            }

            int firstSpace = command.IndexOf(' ');
            // For example, "/partypass  abc " gives "abc". Plain "/partypass" has no space, so an
            // empty string is passed.
            string rest = firstSpace >= 0 ? command.Substring(firstSpace + 1).Trim() : string.Empty;

            await plugin.HandlePartyPassCommandAsync(player, rest).ConfigureAwait(false);
        }

        /// <summary>
        /// HandleCommandAsync is overridden and never calls this, so it does nothing.
        /// </summary>
        protected override ValueTask DoHandleCommandAsync(Player player, AccountSafetyChatCommandArgs arguments)
        {
            return ValueTask.CompletedTask;
        }
    }
}

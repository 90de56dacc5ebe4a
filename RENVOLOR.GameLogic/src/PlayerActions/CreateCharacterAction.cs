using System.Text.RegularExpressions;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.BannedWords;

namespace RENVOLOR.GameLogic.PlayerActions;

/// <summary>
/// Action to create a character of the account in the character selection: the character gets what its class starts
/// with (<see cref="CharacterInitialization"/>), the <see cref="ICharacterCreatedPlugIn"/>s learn of it and it is saved.
/// </summary>
public class CreateCharacterAction
{
    /// <summary>
    /// Creates the character.
    /// </summary>
    /// <param name="player">The player, in the character selection.</param>
    /// <param name="name">The name of the new character.</param>
    /// <param name="classNumber">The number of its class.</param>
    /// <returns>The new character; <c>null</c> if it can't be created (class, name, a banned word in it, or number of characters).</returns>
    public async ValueTask<Character?> CreateCharacterAsync(Player player, string name, byte classNumber)
    {
        var configuration = player.GameContext.Configuration;
        if (player.Account is not { } account || player.PlayerState.CurrentState != PlayerState.CharacterSelection
            || configuration.CharacterClasses.FirstOrDefault(c => c.Number == classNumber) is not { } characterClass
            || !(characterClass.CanGetCreated || account.UnlockedCharacterClasses.Contains(characterClass))
            || (configuration.MaximumCharactersPerAccount > 0 && account.Characters.Count >= configuration.MaximumCharactersPerAccount)
            || !await IsNameAllowedAsync(player, name).ConfigureAwait(false))
        {
            return null;
        }

        var character = player.PersistenceContext.CreateNew<Character>();
        character.Name = name;
        character.CharacterSlot = (byte)Enumerable.Range(0, byte.MaxValue).First(slot => account.Characters.All(c => c.CharacterSlot != slot));
        CharacterInitialization.InitializeNewCharacter(player.PersistenceContext, character, characterClass);
        account.Characters.Add(character);
        foreach (var plugIn in player.GameContext.PlugInManager.GetActivePlugInsOf<ICharacterCreatedPlugIn>())
        {
            plugIn.CharacterCreated(account, character, player.PersistenceContext, configuration, player.Logger);
        }

        if (!await player.SaveProgressAsync().ConfigureAwait(false))
        {
            account.Characters.Remove(character);
            return null;
        }

        return character;
    }

    /// <summary>
    /// Checks the name rules of a new character's name, which a rename follows, too: not empty, matching the
    /// configuration's <see cref="RENVOLOR.DataModel.Configuration.GameConfiguration.CharacterNameRegex"/>, no banned
    /// word in it, and no character of that name.
    /// </summary>
    /// <param name="player">The player who asks for the name.</param>
    /// <param name="name">The name.</param>
    /// <returns><c>true</c> if a character may get the name.</returns>
    public static async ValueTask<bool> IsNameAllowedAsync(Player player, string name)
    {
        var configuration = player.GameContext.Configuration;
        return !string.IsNullOrWhiteSpace(name)
            && (string.IsNullOrEmpty(configuration.CharacterNameRegex) || Regex.IsMatch(name, configuration.CharacterNameRegex))
            && await BannedWordsPlugIn.IsCharacterNameAllowedAsync(player, name).ConfigureAwait(false)
            && await player.PersistenceContext.GetAccountIdByCharacterNameAsync(name).ConfigureAwait(false) is null;
    }
}

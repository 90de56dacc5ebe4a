/*
 * Reads and changes which RenvolorMU skills the characters of an account have learned.
 * GetCharactersAsync loads an account and describes each character's class skills. SetSkillAsync
 * first validates the skill number and looks the character up read-only, then asks the login
 * server whether the account is logged in. A logged-in account is changed on its game server
 * through a preview-then-execute admin operation. Otherwise the account is reserved with a random
 * token, the character is reloaded in a fresh context, changed and saved, and the reservation is
 * released in a finally block.
 */
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Administration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// Gets and changes the learned RenvolorMU skills of a character, online and offline. An online character
/// is reached through the game server's plugin operation, offline through a player context with the
/// account reserved so a game server cannot load it while the change is written.
/// </summary>
public class RenvolorSkillService
{
    private readonly IPersistenceContextProvider _persistenceContextProvider;

    private readonly IDataSource<GameConfiguration> _gameConfigurationSource;

    /// <summary>
    /// Used for two things: the snapshot of logged-in accounts that decides online versus offline,
    /// and the reserve and release calls around offline writes.
    /// </summary>
    private readonly ILoginServer _loginServer;

    /// <summary>
    /// Searched by server id to find the game server that holds a logged-in account.
    /// </summary>
    private readonly IServerProvider _serverProvider;

    /// <summary>
    /// Initializes a new instance of the <see cref="RenvolorSkillService"/> class.
    /// </summary>
    public RenvolorSkillService(IPersistenceContextProvider persistenceContextProvider,
        IDataSource<GameConfiguration> gameConfigurationSource,
        ILoginServer loginServer,
        IServerProvider serverProvider)
    {
        this._persistenceContextProvider = persistenceContextProvider;
        this._gameConfigurationSource = gameConfigurationSource;
        this._loginServer = loginServer;
        this._serverProvider = serverProvider;
    }

    /// <summary>
    /// Gets the characters of a player account, with the RenvolorMU skills applicable to each character
    /// class and whether each skill is learned, or <see langword="null"/> when the account is unknown.
    /// </summary>
    public async ValueTask<IReadOnlyList<RenvolorCharacterSkills>?> GetCharactersAsync(string loginName, CancellationToken cancellationToken = default)
    {
        var configuration = await this._gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);

        // The context is disposed when the method returns, so the character list must be
        // materialized before then, which the ToList call below does.
        using var context = this._persistenceContextProvider.CreateNewPlayerContext(configuration);

        var account = await context.GetAccountByLoginNameAsync(loginName, cancellationToken).ConfigureAwait(false);

        if (account is null)
        {
            return null;
        }

        // Online status is taken per account, so all characters of a logged-in account are
        // reported as online.
        var serverId = await this.GetServerIdAsync(account.LoginName).ConfigureAwait(false);

        return account.Characters
            .OrderBy(c => c.CharacterSlot)
            .Select(c => Describe(configuration, c, online: serverId is not null))
            .ToList();
    }

    /// <summary>
    /// Changes a learned RenvolorMU skill of a character. The number must be one of RenvolorMU's own skills;
    /// <paramref name="learn"/> adds the skill to the character's learned skills, otherwise it is
    /// removed again. An online character is changed on its game server.
    /// </summary>
    public async ValueTask<RenvolorSkillChangeResult> SetSkillAsync(string characterName, int skillNumber, bool learn, CancellationToken cancellationToken = default)
    {
        // Numbers outside RenvolorMU's own skills are rejected before any persistence access, with
        // the same status used for a skill that does not belong to the class.
        if (!RenvolorSkills.IsRenvolorSkill(skillNumber))
        {
            return new RenvolorSkillChangeResult(RenvolorSkillChangeStatus.SkillNotOfClass, false, null);
        }

        var configuration = await this._gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);

        // Look the character up first, read-only, to find its account and class.
        Account account;
        Character character;

        // This context is disposed right after the lookup. Later steps only read the name, id,
        // class and login name from these entities, and the offline path reloads the character in
        // its own context.
        using (var context = this._persistenceContextProvider.CreateNewPlayerContext(configuration))
        {
            var found = await context.GetAccountByCharacterNameAsync(characterName, cancellationToken).ConfigureAwait(false);
            // The account returned for the name may hold several characters, so the matching one
            // is picked with a case-insensitive comparison.
            var match = found?.Characters.FirstOrDefault(c => string.Equals(c.Name, characterName, StringComparison.OrdinalIgnoreCase));

            if (found is null || match is null)
            {
                return new RenvolorSkillChangeResult(RenvolorSkillChangeStatus.CharacterNotFound, false, null);
            }

            account = found;
            character = match;
        }

        var characterClass = character.CharacterClass;

        // A character without a class, or a skill that is not among its class's skills, yields
        // SkillNotOfClass.
        if (characterClass is null || !RenvolorSkills.GetSkillsOf(configuration, characterClass).Any(s => s.Number == skillNumber))
        {
            return new RenvolorSkillChangeResult(RenvolorSkillChangeStatus.SkillNotOfClass, false, null);
        }

        var serverId = await this.GetServerIdAsync(account.LoginName).ConfigureAwait(false);

        // A null server id means no login session, so the stored entity is changed. Otherwise the
        // id is bound to online and the live path is taken.
        if (serverId is not byte online)
        {
            return await this.SetSkillOfStoredCharacterAsync(configuration, account.LoginName, character.Name, skillNumber, learn, cancellationToken).ConfigureAwait(false);
        }

        return await SetSkillOfLiveCharacterAsync(online, character, skillNumber, learn, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Applies a learned-skill change to the entity of an offline character and returns whether it
    /// changed anything.
    /// </summary>
    internal static async ValueTask<bool> ApplyToStoredCharacterAsync(IContext context, Character character, Skill skill, bool learn)
    {
        // All entries with the number are collected, so duplicates are handled together. Learning
        // is a no-op returning false when any entry already exists.
        var entries = character.LearnedSkills.Where(s => s.Skill?.Number == skill.Number).ToList();

        if (learn)
        {
            if (entries.Count > 0)
            {
                return false;
            }

            // The entry is created through the context so that it is tracked and saved with the
            // character, starting at level 0.
            var entry = context.CreateNew<SkillEntry>();
            entry.Skill = skill;
            entry.Level = 0;

            character.LearnedSkills.Add(entry);
            return true;
        }

        // Each entry is removed from the collection and also deleted in the context. For example,
        // with two duplicate entries both are removed and the method returns true.
        foreach (var entry in entries)
        {
            character.LearnedSkills.Remove(entry);
            await context.DeleteAsync(entry).ConfigureAwait(false);
        }

        return entries.Count > 0;
    }

    private static RenvolorCharacterSkills Describe(GameConfiguration configuration, Character character, bool online)
    {
        var characterClass = character.CharacterClass;

        // A character without a class gets an empty skill list. The required level shown for each
        // skill is the minimum value of its level requirement, or 0 when it has none.
        var skills = characterClass is null
            ? []
            : RenvolorSkills.GetSkillsOf(configuration, characterClass)
                .Select(s => new RenvolorSkillState(
                    s.Number,
                    RenvolorSkills.GetLetter(s.Number),
                    s.Name.ToString() ?? string.Empty,
                    s.Requirements.FirstOrDefault(r => r.Attribute?.Id == Stats.Level.Id)?.MinimumValue ?? 0,
                    RenvolorSkills.HasLearned(character, s.Number)))
                .ToList();

        // The character level is read from its Level attribute and cast to int, falling back to 0
        // when the attribute is missing.
        return new RenvolorCharacterSkills(
            character.Name,
            characterClass?.Name.ToString() ?? string.Empty,
            (int)(character.Attributes.FirstOrDefault(a => a.Definition?.Id == Stats.Level.Id)?.Value ?? 0),
            online,
            skills);
    }

    /// <summary>
    /// Learned or Removed is returned only when something changed; otherwise the status is
    /// Unchanged regardless of the learn flag.
    /// </summary>
    private static RenvolorSkillChangeStatus ToStatus(bool changed, bool learn)
        => changed ? (learn ? RenvolorSkillChangeStatus.Learned : RenvolorSkillChangeStatus.Removed) : RenvolorSkillChangeStatus.Unchanged;

    private async ValueTask<byte?> GetServerIdAsync(string loginName)
    {
        // The snapshot pairs logged-in login names with their server ids, and names are matched
        // case-insensitively.
        var entry = (await this._loginServer.GetSnapshotAsync().ConfigureAwait(false))
            .FirstOrDefault(e => string.Equals(e.Key, loginName, StringComparison.OrdinalIgnoreCase));

        // When nothing matches, FirstOrDefault yields a default pair whose Key is null, and that
        // is treated as offline.
        return entry.Key is null ? null : entry.Value;
    }

    private async ValueTask<RenvolorSkillChangeResult> SetSkillOfLiveCharacterAsync(byte serverId, Character character, int skillNumber, bool learn, CancellationToken cancellationToken)
    {
        // The server must be a game server with that id, be in the Online state and support
        // administration; otherwise ServerUnavailable is returned, still flagged as online.
        if (this._serverProvider.Servers.OfType<IGameServer>().FirstOrDefault(s => s.Id == serverId) is not { ServerState: ServerState.Online } server
            || server is not IGameServerAdministration administration)
        {
            return new RenvolorSkillChangeResult(RenvolorSkillChangeStatus.ServerUnavailable, true, null);
        }

        // The plug-in operation is addressed by the GUID of its type, together with the operation
        // name used in both calls below.
        var plugInId = typeof(RenvolorSkillsAdminOperationPlugIn).GUID;
        // The id is sent as a string alongside the name, and the whole argument object is
        // serialized to one JSON string.
        var arguments = new JsonObject
        {
            ["characterName"] = character.Name,
            ["characterId"] = character.Id.ToString(),
            ["skillNumber"] = skillNumber,
            ["learn"] = learn,
        }.ToJsonString();

        try
        {
            // The preview is requested first and its result passed into the execute call, so the
            // two calls must stay in this order.
            var preview = await administration.PreviewAdminOperationAsync(plugInId, "renvolor_skills_set", arguments, cancellationToken).ConfigureAwait(false);
            var result = await administration.ExecuteAdminOperationAsync(plugInId, "renvolor_skills_set", arguments, preview, cancellationToken).ConfigureAwait(false);

            // A missing or null "changed" value in the result counts as no change.
            return new RenvolorSkillChangeResult(ToStatus((bool?)result["changed"] ?? false, learn), true, null);
        }
        catch (ArgumentException ex)
        {
            // Only ArgumentException is mapped to NotInGame, carrying its message; any other
            // exception propagates to the caller.
            return new RenvolorSkillChangeResult(RenvolorSkillChangeStatus.NotInGame, true, ex.Message);
        }
    }

    private async ValueTask<RenvolorSkillChangeResult> SetSkillOfStoredCharacterAsync(GameConfiguration configuration, string loginName, string characterName, int skillNumber, bool learn, CancellationToken cancellationToken)
    {
        // The token is drawn from the range 256 inclusive to int.MaxValue exclusive, and the same
        // value must be passed when the reservation is released.
        var reservationToken = RandomNumberGenerator.GetInt32(256, int.MaxValue);

        // If the account cannot be reserved, AccountBusy is returned and nothing is loaded or
        // written.
        if (!await this._loginServer.TryReserveAccountAsync(loginName, reservationToken).ConfigureAwait(false))
        {
            return new RenvolorSkillChangeResult(RenvolorSkillChangeStatus.AccountBusy, false, null);
        }

        // The finally block releases the reservation on every exit after it succeeded, including
        // exceptions and cancellation.
        try
        {
            RenvolorSkillChangeResult result;

            using (var context = this._persistenceContextProvider.CreateNewPlayerContext(configuration))
            {
                // The account, character and skill are looked up again inside the reservation, and
                // a missing piece at this point also yields CharacterNotFound.
                var account = await context.GetAccountByCharacterNameAsync(characterName, cancellationToken).ConfigureAwait(false);
                var character = account?.Characters.FirstOrDefault(c => string.Equals(c.Name, characterName, StringComparison.OrdinalIgnoreCase));
                var skill = character?.CharacterClass is null
                    ? null
                    : RenvolorSkills.GetSkillsOf(configuration, character.CharacterClass).FirstOrDefault(s => s.Number == skillNumber);

                if (account is null || character is null || skill is null)
                {
                    result = new RenvolorSkillChangeResult(RenvolorSkillChangeStatus.CharacterNotFound, false, null);
                }
                else
                {
                    var changed = await ApplyToStoredCharacterAsync(context, character, skill, learn).ConfigureAwait(false);

                    // Changes are saved only when something changed. A failed save throws, and the
                    // reservation is still released by the finally block.
                    if (changed && !await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false))
                    {
                        throw new InvalidOperationException("The character could not be saved.");
                    }

                    result = new RenvolorSkillChangeResult(ToStatus(changed, learn), false, null);
                }
            }

            return result;
        }
        finally
        {
            // The release uses the same login name and token that were used for the reservation.
            await this._loginServer.ReleaseAccountReservationAsync(loginName, reservationToken).ConfigureAwait(false);
        }
    }
}

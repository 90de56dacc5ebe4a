/*
 * Lets an operator grant or remove one skill of a character's class while that character is
 * connected and in the world. Both entry points first turn the raw arguments into a Request and
 * then look up the player, the character and the skill through Resolve, which rejects anything
 * that does not match. PreviewAsync only reports the current and intended state. ExecuteAsync
 * repeats the lookup inside the player's persistence-exclusive run and refuses to act if a given
 * preview no longer matches. It then changes the skill list, and it saves and logs only when the
 * state actually changed.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Nodes;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using RENVOLOR.GameLogic.Offline;
using RENVOLOR.GameLogic.Properties;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.Administration;

/// <summary>
/// Admin operation that learns or removes one of the RENVOLOR skills (700 through 727) of the class of a character which is in the game.
/// </summary>
[PlugIn]
[Display(
    Name = nameof(PlugInResources.RenvolorSkillsAdminOperationPlugIn_Name),
    Description = nameof(PlugInResources.RenvolorSkillsAdminOperationPlugIn_Description),
    ResourceType = typeof(PlugInResources))]
[System.Runtime.InteropServices.Guid("E2B54C17-6A9D-4F38-B1C0-7D83A5F9E264")]
public sealed class RenvolorSkillsAdminOperationPlugIn : IAdminOperationPlugIn, IStrategyPlugIn<string>
{
    /// <summary>The operation name.</summary>
    public const string OperationName = "renvolor_skills_set";

    /// <summary>
    /// Gets the key, which is the operation name.
    /// </summary>
    public string Key => OperationName;

    /// <summary>
    /// The schema repeats the limits that Request.Parse enforces: a name of at most 10 characters,
    /// a UUID id, a skill number from 700 to 727, and a boolean learn flag. All four fields are
    /// required.
    /// </summary>
    public AdminPluginOperationInfo Operation => new(
        typeof(RenvolorSkillsAdminOperationPlugIn).GUID,
        OperationName,
        "Grants (learn=true) or removes (learn=false) one RENVOLOR skill (700 to 727) of the class of a character which is in the game.",
        "Operator",
        Elevatable: false,
        ElevationRequired: false,
        MutatesState: true,
        InputSchema: new JsonObject
        {
            ["type"] = "object",
            ["required"] = new JsonArray("characterName", "characterId", "skillNumber", "learn"),
            ["properties"] = new JsonObject
            {
                ["characterName"] = new JsonObject { ["type"] = "string", ["maxLength"] = 10 },
                ["characterId"] = new JsonObject { ["type"] = "string", ["format"] = "uuid" },
                ["skillNumber"] = new JsonObject { ["type"] = "integer", ["minimum"] = (short)700, ["maximum"] = (short)727 },
                ["learn"] = new JsonObject { ["type"] = "boolean" },
            },
        });

    /// <summary>
    /// Makes no changes. Every check is done synchronously, so a failed lookup comes back as a
    /// thrown ArgumentException.
    /// </summary>
    public ValueTask<JsonObject> PreviewAsync(IGameContext context, JsonObject arguments, CancellationToken cancellationToken)
    {
        Request request = Request.Parse(arguments);
        var (player, character, skill) = Resolve(context, request);
        return ValueTask.FromResult(CreatePreview(request, character, skill, player));
    }

    /// <summary>
    /// The expectedPreview is meant to be the result of an earlier PreviewAsync call. If it is
    /// null, the staleness check is skipped.
    /// </summary>
    public async ValueTask<JsonObject> ExecuteAsync(IGameContext context, JsonObject arguments, JsonObject expectedPreview, CancellationToken cancellationToken)
    {
        Request request = Request.Parse(arguments);
        // This first lookup only finds the player whose persistence-exclusive runner is needed.
        // The character and skill it returns are thrown away.
        var (player, _, _) = Resolve(context, request);
        return await player.RunPersistenceExclusiveAsync(async () =>
        {
            cancellationToken.ThrowIfCancellationRequested();
            // The lookup is repeated inside the exclusive run, so the checks and the change both
            // work on the same current state.
            var (_, character, skill) = Resolve(context, request);
            // The preview is rebuilt and compared structurally. For example, a preview taken with
            // learnedBefore false stops matching once the skill has been learned in the meantime,
            // and the call then fails instead of acting on stale data.
            if (expectedPreview != null && !JsonNode.DeepEquals(CreatePreview(request, character, skill, player), expectedPreview))
                throw new ArgumentException("The character changed. Request a new preview.", nameof(expectedPreview));
            bool learned = RenvolorSkills.HasLearned(character, skill.Number);
            // Each branch acts only when the state actually differs. Learning an already learned
            // skill, or removing one that is absent, does nothing.
            if (request.Learn && !learned)
            {
                await player.SkillList.AddLearnedSkillAsync(skill).ConfigureAwait(false);
                await player.ShowLocalizedBlueMessageAsync("SkillLearned", skill.Name.GetTranslation(player.Culture)).ConfigureAwait(false);
            }
            else if (!request.Learn && learned)
                await player.SkillList.RemoveLearnedSkillAsync(skill.Number.ToUnsigned()).ConfigureAwait(false);
            // Examples: Learn true with the skill already learned gives false, so nothing is
            // saved. Learn false with the skill learned gives true.
            bool changed = request.Learn != learned;
            if (changed)
            {
                await player.SaveProgressAsync(cancellationToken).ConfigureAwait(false);
                player.Logger.LogInformation("An administrator {Change} the skill {Skill} of {Character}.", request.Learn ? "granted" : "removed", skill.Number, character.Name);
            }
            // The learned value is read again after the change, so it reports the resulting state
            // rather than the requested one.
            return new JsonObject
            {
                ["characterName"] = character.Name,
                ["skillNumber"] = (int)skill.Number,
                ["learned"] = RenvolorSkills.HasLearned(character, skill.Number),
                ["changed"] = changed,
            };
        }, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// The learnedAfter value is simply the requested flag, because a successful execution always
    /// leaves the skill in exactly that state.
    /// </summary>
    private static JsonObject CreatePreview(Request request, DataModel.Entities.Character character, DataModel.Configuration.Skill skill, Player player) => new()
    {
        ["characterName"] = character.Name,
        ["characterId"] = character.Id.ToString(),
        ["skillNumber"] = (int)skill.Number,
        ["skillName"] = skill.Name.GetTranslation(player.Culture),
        ["learnedBefore"] = RenvolorSkills.HasLearned(character, skill.Number),
        ["learnedAfter"] = request.Learn,
    };

    private static (Player Player, DataModel.Entities.Character Character, DataModel.Configuration.Skill Skill) Resolve(IGameContext context, Request request)
    {
        // A player found by name must be a real online player, not an OfflinePlayer. It must also
        // be connected and have entered the world.
        if (context.GetPlayerByCharacterName(request.CharacterName) is not { } player || player is OfflinePlayer
            || !player.IsConnected || player.PlayerState.CurrentState != PlayerState.EnteredWorld)
            throw new ArgumentException("The character is not in the game on this server.", nameof(request));
        // Both the id and the case-insensitive name must match the selected character. This makes
        // sure a different character that happens to share the name is never changed.
        if (player.SelectedCharacter is not { CharacterClass: { } characterClass } character || player.SkillList is null
            || character.Id != request.CharacterId
            || !string.Equals(character.Name, request.CharacterName, StringComparison.OrdinalIgnoreCase))
            throw new ArgumentException("The character is not in the game on this server.", nameof(request));
        // The skill must belong to the character's own class. A number inside the allowed range
        // that belongs to another class is rejected here.
        var skill = RenvolorSkills.GetSkillsOf(context.Configuration, characterClass)
            .FirstOrDefault(s => s.Number == request.SkillNumber)
            ?? throw new ArgumentException("The skill is not an RENVOLOR skill of the character's class.", nameof(request));
        return (player, character, skill);
    }

    private sealed record Request(string CharacterName, Guid CharacterId, int SkillNumber, bool Learn)
    {
        public static Request Parse(JsonObject arguments)
        {
            try
            {
                var characterName = arguments["characterName"]?.GetValue<string>();
                var characterId = arguments["characterId"]?.GetValue<string>();
                var skillNumber = arguments["skillNumber"]?.GetValue<int>();
                var learn = arguments["learn"]?.GetValue<bool>();
                // A missing or null field gives null, so the pattern checks reject it just like a
                // value that is invalid.
                if (string.IsNullOrWhiteSpace(characterName)
                    || characterName.Length > 10
                    || !Guid.TryParse(characterId, out Guid parsedCharacterId)
                    || skillNumber is not { } number
                    || !RenvolorSkills.IsRenvolorSkill(number)
                    || learn is not { } parsedLearn)
                    throw new ArgumentException("Give characterName, characterId, skillNumber (700 to 727) and learn.", nameof(arguments));
                return new(characterName, parsedCharacterId, number, parsedLearn);
            }
            catch (Exception ex) when (ex is InvalidOperationException or FormatException)
            {
                throw new ArgumentException("Give characterName, characterId, skillNumber (700 to 727) and learn.", nameof(arguments), ex);
            }
        }
    }
}

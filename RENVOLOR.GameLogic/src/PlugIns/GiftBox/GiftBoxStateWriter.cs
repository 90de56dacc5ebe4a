/*
 * Builds the gift box view for one account as a camelCase JSON string. It reads up to 21 letters
 * from the offset, summarises the first 20 and uses the 21st only to set hasNext. If a letter id
 * is given, that letter is expanded with its localized message, its item names and the character
 * that received it. A letter counts as received only when a matching coin grant receipt exists and
 * its collection is not pending. Output over 60000 UTF-8 bytes is rejected.
 */
using System.Globalization;
using System.Text;
using System.Text.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.GiftBox;

public static class GiftBoxStateWriter
{
    public static async ValueTask<string> WriteAsync(GiftBoxDispatch dispatch, GameConfiguration game,
        IPlayerContext context, Account account, GiftBoxRequest request, DateTime nowUtc, string? status = null)
    {
        // A time not of UTC kind is refused because letter expiry is compared against nowUtc.
        if (!request.IsValid || account.GetId() == Guid.Empty || nowUtc.Kind != DateTimeKind.Utc)
            throw new ArgumentException("The gift box display selection is invalid.");

        // Only "vi" selects the Vietnamese texts, and "en" uses the English ones.
        bool vietnamese = request.Language == "vi";
        IReadOnlyList<GiftBoxLetter> page = dispatch.ReadPage(account.GetId(), request.Offset, 21);
        var summaries = new List<object>();
        // Each summary awaits its own grant lookup in turn, so a full page makes up to 20
        // sequential lookups.
        foreach (GiftBoxLetter letter in page.Take(20))
        {
            GiftBoxReceipt? proof = await ReadProofAsync(context, account, letter.Id).ConfigureAwait(false);
            // itemCount sums item counts, so two items with counts 3 and 1 report 4.
            summaries.Add(new
            {
                id = letter.Id,
                title = Clip(vietnamese ? letter.TitleVi : letter.TitleEn, 100),
                sentAtUtc = letter.SentAtUtc,
                expiresAtUtc = letter.ExpiresAtUtc,
                received = proof is not null,
                expired = letter.IsExpired(nowUtc),
                itemCount = letter.Reward.Items.Sum(item => item.Count),
                coins = letter.Reward.Coins,
                zen = letter.Reward.Zen,
                coinType = letter.Reward.CoinType.ToString()
            });
        }

        object? found = null;
        if (request.LetterId is { } letterId)
        {
            // If the dispatch returns no letter for this account and id, the output letter stays
            // null.
            GiftBoxLetter? letter = dispatch.ReadLetter(account.GetId(), letterId);
            if (letter is not null)
            {
                GiftBoxReceipt? proof = await ReadProofAsync(context, account, letterId).ConfigureAwait(false);
                // The request language is the culture used to translate item names.
                CultureInfo culture = CultureInfo.GetCultureInfo(request.Language);
                found = new
                {
                    id = letter.Id,
                    title = Clip(vietnamese ? letter.TitleVi : letter.TitleEn, 100),
                    message = Clip(vietnamese ? letter.MessageVi : letter.MessageEn, 2000),
                    sentAtUtc = letter.SentAtUtc,
                    expiresAtUtc = letter.ExpiresAtUtc,
                    received = proof is not null,
                    expired = letter.IsExpired(nowUtc),
                    characterName = proof is null ? null :
                        account.Characters.FirstOrDefault(c => c.GetId() == proof.CharacterId) is { } owner
                            ? Clip(owner.Name, 10) : null,
                    coins = letter.Reward.Coins,
                    zen = letter.Reward.Zen,
                    coinType = letter.Reward.CoinType.ToString(),
                    items = letter.Reward.Items.Select(item =>
                    {
                        var definition = game.Items.FirstOrDefault(value =>
                            value.Group == item.Group && value.Number == item.Number);
                        // An item missing from the configuration is named by group and number,
                        // e.g. "7:12".
                        string name = definition?.Name.GetTranslation(culture, true) ?? $"{item.Group}:{item.Number}";
                        return new
                        {
                            group = item.Group, number = item.Number, name = Clip(name, 60),
                            level = item.Level, count = item.Count, durability = item.Durability,
                            skill = item.Skill, luck = item.Luck, optionLevel = item.OptionLevel,
                            excellentOptions = item.ExcellentOptions
                        };
                    }).ToArray()
                };
            }
        }

        // Characters are listed in slot order, with names clipped to 10 characters.
        var characters = account.Characters.OrderBy(character => character.CharacterSlot)
            .Select(character => new { id = character.GetId(), name = Clip(character.Name, 10) }).ToArray();
        // A pending unconfirmed collection replaces any status passed in by the caller with
        // "Pending".
        string json = JsonSerializer.Serialize(new
        {
            login = account.LoginName, offset = request.Offset,
            hasNext = page.Count > 20, letters = summaries, letter = found, characters,
            status = GiftBoxCollection.HasUnconfirmed(context) ? "Pending" : status
        }, Options);
        if (Encoding.UTF8.GetByteCount(json) > 60000)
            throw new InvalidOperationException("The gift box display exceeded its packet budget.");
        return json;
    }

    /// <summary>
    /// Truncates by UTF-16 code units, so a 12-character name clipped to 10 keeps its first 10.
    /// </summary>
    private static string Clip(string text, int length) => text.Length <= length ? text : text[..length];

    private static async ValueTask<GiftBoxReceipt?> ReadProofAsync(IPlayerContext context, Account account,
        Guid letter)
    {
        // A letter whose collection is still unconfirmed reads as not received, even if a grant
        // row exists.
        if (GiftBoxCollection.IsUnconfirmed(context, letter)) return null;
        var grant = await context.GetCashShopCoinGrantByReferenceAsync(
            $"mail:{account.GetId():N}:{letter:N}").ConfigureAwait(false);
        GiftBoxReceipt? receipt = grant is null ? null : GiftBoxCollection.ReadReceipt(grant);
        // A receipt naming a different account or letter is ignored, so received stays false.
        return receipt?.AccountId == account.GetId() && receipt.LetterId == letter ? receipt : null;
    }

    private static readonly JsonSerializerOptions Options = new() { PropertyNamingPolicy = JsonNamingPolicy.CamelCase };
}

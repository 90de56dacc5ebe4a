/*
 * Produces the JSON that the party options panel reads, and keeps party advertisements in the
 * partyOptions section of a shared state file. WritePublic builds a view that is the same for
 * every player, from the configuration and the stored ads. WriteForPlayer asks the engine for one
 * player's view: party membership, leader status, the leader's own ad and whether each listed ad
 * can be joined. Both methods pass the serialized text through EscapeNonAscii. PartyOptionsStore
 * wraps a RenvolorStateStore and holds its SyncRoot lock around each read and write of the
 * section.
 */
#nullable enable

using System.Collections.Concurrent;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlugIns.PartyOptions;

/// <summary>
/// Builds the JSON the party options panel reads.
/// </summary>
public static class PartyOptionsStateWriter
{
    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        Encoder = JavaScriptEncoder.Default,
        WriteIndented = false,
    };

    public static string WritePublic(PartyOptionsConfiguration configuration, PartyOptionsStore store)
    {
        // Only these fields are projected, so the public JSON carries a password flag but never a
        // password.
        var activeAds = store.ReadAds()
            .Select(a => new { a.LeaderName, a.MapName, a.SpotName, a.MinLevel, a.MaxLevel, a.HasPassword, a.MemberCount, a.MaxSize })
            .ToList();
        // Here Enabled is the constant true. WriteForPlayer reads engine.Enabled instead.
        return EscapeNonAscii(JsonSerializer.Serialize(new
        {
            Version = 1,
            Enabled = true,
            AllowPasswordJoin = configuration.AllowPasswordJoin,
            AllowAutoSpotParty = configuration.AllowAutoSpotParty,
            HuntingSpots = configuration.HuntingSpots,
            ActiveAds = activeAds,
        }, JsonOptions));
    }

    /// <summary>
    /// Build the panel JSON for one player.
    /// </summary>
    public static string WriteForPlayer(PartyOptionsEngine engine, Player player, (string Title, string English, string Vietnamese)? notice = null)
    {
        string characterName = player.SelectedCharacter?.Name ?? string.Empty;
        // If Attributes is null, the level falls back to 1. The int cast truncates the fraction,
        // so 12.9 becomes 12.
        int level = (int)(player.Attributes?[RENVOLOR.GameLogic.Attributes.Stats.Level] ?? 1f);
        bool hasParty = player.Party is not null;
        // This is true for a player with no party. With a party, it is true only when the party
        // master's name matches the character's name. A null master gives false.
        bool isMaster = player.Party?.PartyMaster?.Name == characterName || !hasParty;
        // Inside a party, the ad looked up is the party master's. Outside a party, it is the
        // player's own.
        string leaderName = player.Party?.PartyMaster?.Name ?? characterName;
        PartyAdvertisement? ownAd = engine.GetAdvertisement(leaderName);
        var list = engine.ListAdvertisements()
            .Select(a =>
            {
                // For a player already in a party, the && short-circuits, so PlanSpotJoin is not
                // called and canJoin is false. Otherwise the check runs with an empty password and
                // the out value is discarded.
                bool canJoin = !hasParty && engine.PlanSpotJoin(a.LeaderName, string.Empty, level, hasParty, out _)
                               == PartyJoinCheckResult.Ok;
                // The entry exposes only whether a password is set, not the password itself.
                return new
                {
                    a.LeaderName,
                    a.MapName,
                    a.SpotName,
                    a.MinLevel,
                    a.MaxLevel,
                    HasPassword = !string.IsNullOrEmpty(a.Password),
                    a.MemberCount,
                    a.MaxSize,
                    CanJoin = canJoin,
                };
            })
            .ToList();
        // In MyAd, Password is a bool rather than the text. MyAd and Notice are written as null
        // when there is no ad or no notice.
        return EscapeNonAscii(JsonSerializer.Serialize(new
        {
            Version = 1,
            Enabled = engine.Enabled,
            AllowPasswordJoin = engine.Configuration.AllowPasswordJoin,
            AllowAutoSpotParty = engine.Configuration.AllowAutoSpotParty,
            HuntingSpots = engine.Configuration.HuntingSpots,
            HasParty = hasParty,
            IsMaster = isMaster,
            MyAd = ownAd == null ? null : new
            {
                Name = ownAd.SpotName,
                Password = !string.IsNullOrEmpty(ownAd.Password),
                MinLevel = ownAd.MinLevel,
                MaxLevel = ownAd.MaxLevel,
            },
            Notice = notice == null ? null : new { Title = notice.Value.Title, En = notice.Value.English, Vi = notice.Value.Vietnamese },
            ActiveAds = list,
        }, JsonOptions));
    }

    // Escapes every non-ASCII UTF-16 unit as \uXXXX.
    private static string EscapeNonAscii(string json)
    {
        // The JSON length is only a starting capacity. Each escaped unit adds five characters.
        var sb = new StringBuilder(json.Length);
        foreach (char c in json)
        {
            if (c < 0x80)
            {
                sb.Append(c);
                continue;
            }
            sb.Append("\\u").Append(((int)c).ToString("x4"));
        }
        return sb.ToString();
    }
}

/// <summary>
/// This is the root object serialized into the partyOptions section.
/// </summary>
public sealed class PartyOptionsStoreData
{
    public List<PartyAdSnapshot> ActiveAds { get; set; } = [];
}

/// <summary>
/// Durable home for the panel's advertisements, on the shared state file's <c>partyOptions</c> section.
/// </summary>
public sealed class PartyOptionsStore
{
    private const string SectionKey = "partyOptions";
    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        WriteIndented = false,
    };

    private readonly RenvolorStateStore _store;

    private PartyOptionsStore(RenvolorStateStore store) => _store = store;

    /// <summary>
    /// For a blank path, or when Open yields null, the store falls back to a new temp file with a
    /// random name. Ads saved there are not reopened by a later Open call.
    /// </summary>
    public static PartyOptionsStore Open(string filePath)
    {
        RenvolorStateStore? store = string.IsNullOrWhiteSpace(filePath)
            ? null
            : RenvolorStateStore.Open(filePath, null);
        store ??= new RenvolorStateStore(Path.Combine(Path.GetTempPath(), $"renvolor-party-{Guid.NewGuid():N}.json"), null);
        return new PartyOptionsStore(store);
    }

    /// <summary>
    /// A missing section yields a new, empty list.
    /// </summary>
    public List<PartyAdSnapshot> ReadAds()
    {
        lock (_store.SyncRoot)
            return (_store.ReadSection<PartyOptionsStoreData>(SectionKey, JsonOptions) ?? new PartyOptionsStoreData()).ActiveAds;
    }

    /// <summary>
    /// The whole section is replaced by the given list, so ads left out of it are dropped.
    /// </summary>
    public void SaveAds(List<PartyAdSnapshot> ads)
    {
        lock (_store.SyncRoot)
        {
            _store.WriteSection(SectionKey, new PartyOptionsStoreData { ActiveAds = ads }, JsonOptions);
        }
    }
}

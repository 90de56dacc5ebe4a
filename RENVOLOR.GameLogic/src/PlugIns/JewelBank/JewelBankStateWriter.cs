/*
 * Turns a JewelBankEngine's configuration, plus optional account data, into the compact JSON the
 * bank's client reads, tagged v 1. WritePublic passes nulls and zeros, so only the configured
 * jewels and settings appear, each with a balance of 0. WriteAccountState adds balances, pending
 * withdrawals, bag jewels, master skill figures and an optional action result. The serialized text
 * then passes through EscapeNonAscii.
 */
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.JewelBank;

/// <summary>Serializes the account's bank to JSON (with non-ASCII names escaped to \uXXXX).</summary>
public static class JewelBankStateWriter
{
   /// <summary>
   /// A fixed reply for a disabled bank, with version 1 and empty jewels, pending and bagJewels
   /// arrays.
   /// </summary>
   public const string DisabledState = "{\"v\":1,\"enabled\":false,\"jewels\":[],\"pending\":[],\"bagJewels\":[]}";
   private static readonly JsonSerializerOptions JsonOptions = new() { Encoder = JavaScriptEncoder.Default, WriteIndented = false };

   /// <summary>Public/browser use: nothing about the account, just the stocked jewels.</summary>
   public static string WritePublic(JewelBankEngine engine) =>
      WriteAccountState(engine, balances: null, pending: null, masterFree: 0, masterSpent: 0, bagJewels: null);

   public static string WriteAccountState(JewelBankEngine engine,
      IReadOnlyDictionary<string, int>? balances, IReadOnlyList<(string Index, string Name, int Minutes)>? pending,
      int masterFree, int masterSpent, IReadOnlyList<(byte Slot, string Key, string NameEn, string NameVi)>? bagJewels,
      string? actionResult = null, string? messageEn = null, string? messageVi = null)
   {
      var config = engine.Configuration;
      // Without balances, every jewel shows 0. The case-insensitive comparer applies only to this
      // fallback; a caller's dictionary keeps its own comparer.
      balances ??= new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
      var pendingRows = (pending ?? []).Select(p => new { index = p.Index, name = p.Name, minutes = p.Minutes }).ToList();
      var jewels = config.Jewels.Select(j => new
      {
         key = j.Key,
         nameEn = j.NameEn,
         nameVi = j.NameVi,
         group = j.Group,
         number = j.Number,
         enabled = j.Enabled,
         maxCapacity = j.MaxCapacity,
         balance = balances.TryGetValue(j.Key, out var balance) ? balance : 0,
      }).ToList();
      var bag = (bagJewels ?? []).Select(b => new { slot = b.Slot, key = b.Key, nameEn = b.NameEn, nameVi = b.NameVi }).ToList();
      // action stays null unless actionResult is given, and both messages travel with it.
      var state = new
      {
         v = 1,
         enabled = engine.Enabled,
         website = config.AllowWebsite,
         config = new
         {
            withdrawZenFee = config.WithdrawZenFee,
            depositZenFee = config.DepositZenFee,
            safeZoneOnly = config.SafeZoneOnly,
            allowClearMasterSkills = config.AllowClearMasterSkills,
            clearMasterZen = config.ClearMasterZen,
            clearMasterCoins = config.ClearMasterCoins,
            clearMasterCoinType = config.ClearMasterCoinType.ToString(),
         },
         jewels,
         pending = pendingRows,
         bagJewels = bag,
         master = new { free = masterFree, spent = masterSpent },
         action = actionResult is null ? null : new { result = actionResult, messageEn, messageVi },
      };
      return EscapeNonAscii(JsonSerializer.Serialize(state, JsonOptions));
   }

   private static string EscapeNonAscii(string json)
   {
      var sb = new StringBuilder(json.Length);
      foreach (var c in json)
      {
         if (c > '\u007F') sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
         else sb.Append(c);
      }
      return sb.ToString();
   }
}

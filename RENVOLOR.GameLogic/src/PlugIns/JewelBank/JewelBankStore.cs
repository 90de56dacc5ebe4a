using System.Text.Json;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.JewelBank;

/// <summary>Jewel bank data kept in its section of the shared state file.</summary>
public sealed class JewelBankStoreData
{
   /// <summary>Per-account balances: account login name to jewel key to count stocked.</summary>
   public Dictionary<string, Dictionary<string, int>> Accounts { get; set; } = new(StringComparer.OrdinalIgnoreCase);
   public List<JewelBankPendingWithdrawal> PendingWithdrawals { get; set; } = [];
   public List<JewelBankLogEntry> Log { get; set; } = [];
}

/// <summary>
/// Every read and write holds the shared store's SyncRoot, so jewel-bank access is serialized with
/// all other users of that store.
/// </summary>
public sealed class JewelBankStore
{
   private const string SectionKey = "jewelBank";
   private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = false };
   private readonly RenvolorStateStore _store;

   private JewelBankStore(RenvolorStateStore store)
   {
      _store = store;
   }

   /// <summary>
   /// A blank path, or a null from RenvolorStateStore.Open, falls back to a new temp file with a
   /// random name. Each such store starts empty and shares nothing.
   /// </summary>
   public static JewelBankStore Open(string filePath)
   {
      var shared = string.IsNullOrWhiteSpace(filePath) ? null : RenvolorStateStore.Open(filePath);
      shared ??= new(Path.Combine(Path.GetTempPath(), $"renvolor-jewelbank-{Guid.NewGuid():N}.json"));
      return new(shared);
   }

   public TResult Read<TResult>(Func<JewelBankStoreData, TResult> reader)
   {
      lock(_store.SyncRoot)
      {
         // A missing section reads as empty data.
         var data = _store.ReadSection<JewelBankStoreData>(SectionKey, JsonOptions) ?? new JewelBankStoreData();
         return reader(data);
      }
   }

   public TResult Mutate<TResult>(Func<JewelBankStoreData, (bool Changed, TResult Result)> mutator)
   {
      lock(_store.SyncRoot)
      {
         var data = _store.ReadSection<JewelBankStoreData>(SectionKey, JsonOptions) ?? new JewelBankStoreData();
         (var changed, var result) = mutator(data);
         // The section is written only when the mutator reports a change. Edits made while
         // returning Changed = false are never saved.
         if(changed) _store.WriteSection(SectionKey, data, JsonOptions);
         return result;
      }
   }
}

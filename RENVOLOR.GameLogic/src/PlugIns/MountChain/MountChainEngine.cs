namespace RENVOLOR.GameLogic.PlugIns.MountChain;

/// <summary>
/// The mount chain rules over the store: shards from Golden Bosses and salvage, crafting a tier
/// from shards, Zen and previous-tier mounts, and the one active aura per account.
/// </summary>
public sealed class MountChainEngine(MountChainConfiguration configuration, MountChainStore store, bool enabled)
{
    /// <summary>Gets the configuration the engine was built for.</summary>
    public MountChainConfiguration Configuration { get; } = configuration;

    /// <summary>Gets the store of the account states.</summary>
    public MountChainStore Store { get; } = store;

    /// <summary>Gets whether the chain is active.</summary>
    public bool Enabled { get; } = enabled;

    /// <summary>Whether a monster is a Golden Boss, named so by its designation.</summary>
    public bool IsGoldenBoss(short number, string? designation)
        => number >= 0 && designation?.Contains("Golden", StringComparison.OrdinalIgnoreCase) == true;

    /// <summary>Adds shards to the account and returns its new total.</summary>
    public int AwardShards(string login, int shards)
    {
        var total = 0;
        this.Store.Update(data =>
        {
            var account = GetOrAdd(data, login);
            account.Shards = Math.Max(0, account.Shards + shards);
            total = account.Shards;
        });
        return total;
    }

    /// <summary>
    /// Checks whether the account can craft a tier with the given bag and Zen. On Ok,
    /// <paramref name="consumed"/> lists the bag slots of the previous-tier mounts it takes.
    /// </summary>
    public MountActionResult PlanCraft(string login, string tierId, IReadOnlyList<MountBagItem> bag, long zen, out List<byte> consumed)
    {
        consumed = [];
        if (!this.Enabled)
        {
            return MountActionResult.Disabled;
        }

        if (this.FindTier(tierId) is not { } tier)
        {
            return MountActionResult.NotFound;
        }

        var shards = this.Store.Read(data => data.Accounts.TryGetValue(login, out var account) ? account.Shards : 0);
        if (shards < tier.ShardsRequired)
        {
            return MountActionResult.NotEnoughShards;
        }

        if (zen < tier.ZenCost)
        {
            return MountActionResult.NotEnoughZen;
        }

        if (tier.PreviousMountsRequired > 0)
        {
            if (this.FindTier(tier.PreviousTierId) is not { } previous)
            {
                return MountActionResult.MissingPreviousMount;
            }

            var mounts = bag.Where(item => !item.Locked && item.Group == previous.ItemGroup && item.Number == previous.ItemNumber && item.Level == previous.ItemLevel)
                .Take(tier.PreviousMountsRequired)
                .Select(item => item.Slot)
                .ToList();
            if (mounts.Count < tier.PreviousMountsRequired)
            {
                return MountActionResult.MissingPreviousMount;
            }

            consumed = mounts;
        }

        return MountActionResult.Ok;
    }

    /// <summary>Takes the tier's shards, records its unlock and makes it the active aura.</summary>
    public void CompleteCraft(string login, MountTierDefinition tier, DateTime utcNow)
    {
        this.Store.Update(data =>
        {
            var account = GetOrAdd(data, login);
            account.Shards = Math.Max(0, account.Shards - tier.ShardsRequired);
            account.Unlocked.TryAdd(tier.Id, utcNow);
            account.ActiveTierId = tier.Id;
        });
    }

    /// <summary>Makes an unlocked tier the account's active aura.</summary>
    public MountActionResult ActivateTier(string login, string tierId)
    {
        if (!this.Enabled)
        {
            return MountActionResult.Disabled;
        }

        if (this.FindTier(tierId) is not { } tier)
        {
            return MountActionResult.NotFound;
        }

        var result = MountActionResult.NotUnlocked;
        this.Store.Update(data =>
        {
            if (data.Accounts.TryGetValue(login, out var account) && account.Unlocked.ContainsKey(tier.Id))
            {
                account.ActiveTierId = tier.Id;
                result = MountActionResult.Ok;
            }
        });
        return result;
    }

    /// <summary>The account's active tier, when the chain is enabled and the tier still exists and is unlocked.</summary>
    public MountTierDefinition? GetActiveTier(string login)
    {
        if (!this.Enabled)
        {
            return null;
        }

        var active = this.Store.Read(data => data.Accounts.TryGetValue(login, out var account) && account.Unlocked.ContainsKey(account.ActiveTierId)
            ? account.ActiveTierId
            : null);
        return active is null ? null : this.FindTier(active);
    }

    /// <summary>Finds an unlocked mount of the tier in the bag to salvage; on Ok, <paramref name="slot"/> is its slot.</summary>
    public MountActionResult PlanSalvage(string tierId, IReadOnlyList<MountBagItem> bag, out byte slot)
    {
        slot = 0;
        if (!this.Enabled)
        {
            return MountActionResult.Disabled;
        }

        if (this.FindTier(tierId) is not { } tier)
        {
            return MountActionResult.NotFound;
        }

        if (bag.FirstOrDefault(item => !item.Locked && item.Group == tier.ItemGroup && item.Number == tier.ItemNumber && item.Level == tier.ItemLevel) is not { } mount)
        {
            return MountActionResult.MissingDuplicateToSalvage;
        }

        slot = mount.Slot;
        return MountActionResult.Ok;
    }

    private static MountAccountState GetOrAdd(MountChainStoreData data, string login)
    {
        if (!data.Accounts.TryGetValue(login, out var account))
        {
            account = new MountAccountState();
            data.Accounts[login] = account;
        }

        return account;
    }

    private MountTierDefinition? FindTier(string? tierId)
        => string.IsNullOrWhiteSpace(tierId)
            ? null
            : this.Configuration.Tiers.FirstOrDefault(t => string.Equals(t.Id, tierId.Trim(), StringComparison.OrdinalIgnoreCase));
}

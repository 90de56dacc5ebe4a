namespace RENVOLOR.Persistence.EntityFramework.TypedContexts;

using Microsoft.EntityFrameworkCore;

/// <summary>
/// A context which maps only one edited type and the types it holds in its collections.
/// </summary>
public abstract class TypedContext : EntityDataContext
{
    private readonly Type _editType;

    /// <summary>
    /// Initializes a new instance of the <see cref="TypedContext"/> class.
    /// </summary>
    /// <param name="editType">The entity class of the edited type.</param>
    protected TypedContext(Type editType)
    {
        this._editType = editType;
    }

    /// <inheritdoc />
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        base.OnModelCreating(modelBuilder);
        var included = new HashSet<Type>();
        var pending = new Stack<Type>([this._editType]);
        while (pending.TryPop(out var type))
        {
            if (!included.Add(type))
            {
                continue;
            }

            foreach (var navigation in modelBuilder.Model.FindEntityType(type)?.GetNavigations() ?? [])
            {
                if (navigation.IsCollection || navigation.Name == "RawCharacter")
                {
                    pending.Push(navigation.TargetEntityType.ClrType);
                }
            }
        }

        foreach (var entityType in modelBuilder.Model.GetEntityTypes().Where(t => !included.Contains(t.ClrType)).ToList())
        {
            modelBuilder.Ignore(entityType.ClrType);
        }
    }
}

/// <summary>The context of <see cref="Model.CastleSiegeGuildRegistration"/>.</summary>
public class CastleSiegeGuildRegistrationTypedContext() : TypedContext(typeof(Model.CastleSiegeGuildRegistration));

/// <summary>The context of <see cref="Model.CastleSiegePendingReward"/>.</summary>
public class CastleSiegePendingRewardTypedContext() : TypedContext(typeof(Model.CastleSiegePendingReward));

/// <summary>The context of <see cref="Model.CrywolfData"/>.</summary>
public class CrywolfDataTypedContext() : TypedContext(typeof(Model.CrywolfData));

/// <summary>The context of <see cref="Model.GensAbuse"/>.</summary>
public class GensAbuseTypedContext() : TypedContext(typeof(Model.GensAbuse));

/// <summary>The context of <see cref="Model.GensMember"/>.</summary>
public class GensMemberTypedContext() : TypedContext(typeof(Model.GensMember));

/// <summary>The context of <see cref="Model.MiniGameRankingEntry"/> with the ranked characters.</summary>
public class MiniGameRankingEntryTypedContext() : TypedContext(typeof(Model.MiniGameRankingEntry));

/// <summary>The context of <see cref="Model.PlugInConfiguration"/>.</summary>
public class PlugInConfigurationTypedContext() : TypedContext(typeof(Model.PlugInConfiguration));

/// <summary>The context of <see cref="Model.SystemConfiguration"/>.</summary>
public class SystemConfigurationTypedContext() : TypedContext(typeof(Model.SystemConfiguration));

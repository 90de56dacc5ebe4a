/*
 * Compares the compiled EF Core model of EntityDataContext with the model the context builds at
 * runtime when configured for Npgsql. Building the model does not open the connection. The first
 * test checks a fixed list of entity types for three kinds of fault: shadow properties,
 * navigations without a member, and foreign keys that differ from or are missing in the runtime
 * model. The second test requires every compiled relationship, with its principal and delete
 * behavior, to exist at runtime, except those listed in LeftOut.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using RENVOLOR.Persistence.EntityFramework;
using RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext;

namespace RENVOLOR.Tests.Persistence;

public class EntityDataContextCompiledModelTests
{
    /// <summary>
    /// Short names under RENVOLOR.Persistence.EntityFramework.Model; a name missing from the
    /// compiled model fails Assert.NotNull below.
    /// </summary>
    private static readonly string[] WrittenTypes =
    [
        "Account", "AttributeRelationship", "Buff", "CastleSiegeGuild", "CastleSiegeGuildRegistration", "CastleSiegeNpcDefinition",
        "CastleSiegePendingReward", "Character", "ChatServerEndpoint", "GameMapTerrainVariant", "GameServerConfiguration",
        "GameServerDefinition", "GuildMember", "ItemAppearance", "ItemDefinition", "Item", "ItemLevelPrice", "ItemOptionDefinition",
        "ItemStatTerms", "LetterHeader", "MagicEffectDefinition", "MasterSkillDefinition", "PowerUpDefinition", "QuestItemRequirement",
        "SkillCharacterClass", "SkillComboDefinition", "SkillEntry",
    ];

    [Fact]
    public void CompiledModelFinalizesAndMatchesTheEntityClasses()
    {
        var compiled = EntityDataContextModel.Instance;
        using var context = new EntityDataContext(new DbContextOptionsBuilder<EntityDataContext>().UseNpgsql("Host=127.0.0.1").Options);
        var mapped = context.Model;

        // The compiled model holds 131 entity types, but only the WrittenTypes are compared member
        // by member.
        Assert.Equal(131, compiled.GetEntityTypes().Count());
        var faults = new List<string>();
        foreach (var entityType in WrittenTypes.Select(name => compiled.FindEntityType("RENVOLOR.Persistence.EntityFramework.Model." + name)))
        {
            Assert.NotNull(entityType);
            // The ! assumes every listed type is also in the runtime model; if one is not, the
            // loop below throws instead of reporting a fault.
            var own = mapped.FindEntityType(entityType.Name)!;

            // A property the classes hold must be bound to its member; only foreign keys may live in the change tracker alone.
            foreach (var property in entityType.GetDeclaredProperties())
            {
                var ownProperty = own.FindProperty(property.Name);
                // A compiled shadow property is a fault if the runtime model binds that property
                // to a member. If the runtime model has no such property, it is a fault unless it
                // is a foreign key.
                if (property.IsShadowProperty() && (ownProperty is { } p ? !p.IsShadowProperty() : !property.IsForeignKey()))
                {
                    faults.Add($"{entityType.ShortName()}.{property.Name} has no member");
                }
            }

            foreach (var navigation in entityType.GetDeclaredNavigations())
            {
                // A navigation with neither a property nor a field has no member to read or set.
                if (navigation.PropertyInfo is null && navigation.FieldInfo is null)
                {
                    faults.Add($"{entityType.ShortName()}.{navigation.Name} has no member");
                }
            }

            // A foreign key over the same columns as one of the context's own must reach the same principal by the same navigations.
            foreach (var foreignKey in entityType.GetDeclaredForeignKeys())
            {
                // Keys are matched by column names only; the principal and navigations are then
                // compared by name.
                var ownKey = own.GetDeclaredForeignKeys().FirstOrDefault(k => SameColumns(k, foreignKey));
                if (ownKey is not null
                    && (ownKey.PrincipalEntityType.Name != foreignKey.PrincipalEntityType.Name
                        || ownKey.DependentToPrincipal?.Name != foreignKey.DependentToPrincipal?.Name
                        || ownKey.PrincipalToDependent?.Name != foreignKey.PrincipalToDependent?.Name))
                {
                    faults.Add($"{entityType.ShortName()}({string.Join(", ", foreignKey.Properties.Select(p => p.Name))}) is wired to {foreignKey.PrincipalEntityType.ShortName()}.{foreignKey.PrincipalToDependent?.Name}");
                }
            }

            // The reverse direction: a runtime foreign key with no compiled key over the same
            // columns is reported as lacking.
            faults.AddRange(own.GetDeclaredForeignKeys()
                .Where(k => !entityType.GetDeclaredForeignKeys().Any(c => SameColumns(c, k)))
                .Select(k => $"{entityType.ShortName()} lacks the key over {string.Join(", ", k.Properties.Select(p => p.Name))}"));
        }

        Assert.Empty(faults);
    }

    // Relationships of the compiled model left out of the context's model, with the reason.
    private static readonly Dictionary<string, string> LeftOut = new()
    {
        ["CastleSiegeGuildRegistration(GuildId) -> Guild on delete Cascade"] = "the panel shows registrations of guilds that no longer exist (IsGuildDeleted); its test writes one",
    };

    [Fact]
    public void EveryRelationshipOfTheCompiledModelHoldsInTheContextsModel()
    {
        using var context = new EntityDataContext(new DbContextOptionsBuilder<EntityDataContext>().UseNpgsql("Host=127.0.0.1").Options);
        // For each compiled foreign key, the runtime type must declare a key with the same
        // columns, principal and delete behavior. A type the runtime model lacks gives null, and
        // != true counts that as missing too.
        var missing = EntityDataContextModel.Instance.GetEntityTypes().SelectMany(t => t.GetDeclaredForeignKeys())
            .Where(k => context.Model.FindEntityType(k.DeclaringEntityType.Name)?.GetDeclaredForeignKeys()
                .Any(o => SameColumns(o, k) && o.PrincipalEntityType.Name == k.PrincipalEntityType.Name && o.DeleteBehavior == k.DeleteBehavior) != true)
            .Select(k => $"{k.DeclaringEntityType.ShortName()}({string.Join(", ", k.Properties.Select(p => p.Name))}) -> {k.PrincipalEntityType.ShortName()} on delete {k.DeleteBehavior}");
        // Exactly the listed relationships may be missing; a new gap fails, and so does a listed
        // one that is no longer missing.
        Assert.Equal(LeftOut.Keys, missing);
    }

    /// <summary>
    /// Names are compared in order, so keys over (A, B) and over (B, A) do not match.
    /// </summary>
    private static bool SameColumns(IReadOnlyForeignKey a, IReadOnlyForeignKey b)
        => a.Properties.Select(p => p.Name).SequenceEqual(b.Properties.Select(p => p.Name));
}

namespace RENVOLOR.Persistence.EntityFramework;

using System.ComponentModel.DataAnnotations.Schema;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using RENVOLOR.Interfaces;

/// <summary>
/// The context of all persisted entity types: the configuration in the "config" schema, the
/// accounts, characters and their items in the "data" schema, guilds and friends in their own.
/// </summary>
public class EntityDataContext : DbContext
{
    /// <summary>
    /// Initializes a new instance of the <see cref="EntityDataContext"/> class; the connection comes
    /// from the <see cref="ConnectionConfigurator"/>.
    /// </summary>
    public EntityDataContext()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EntityDataContext"/> class.
    /// </summary>
    /// <param name="options">The options.</param>
    public EntityDataContext(DbContextOptions options)
        : base(options)
    {
    }

    /// <summary>
    /// Gets the entity classes of the model namespace, each mapped to its table.
    /// </summary>
    internal static IReadOnlyList<Type> ModelTypes { get; } = typeof(EntityDataContext).Assembly.GetTypes()
        .Where(t => t.Namespace == typeof(Model.Account).Namespace && t.IsClass && !t.IsAbstract && t.IsDefined(typeof(TableAttribute), false))
        .ToList();

    /// <inheritdoc />
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        base.OnConfiguring(optionsBuilder);
        ConnectionConfigurator.Configure(this, optionsBuilder);

        // The migrations only update existing databases; a new one gets its schema from the model.
        optionsBuilder.ConfigureWarnings(warnings => warnings.Ignore(RelationalEventId.PendingModelChangesWarning));
    }

    /// <inheritdoc />
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        base.ConfigureConventions(configurationBuilder);
        configurationBuilder.Properties<LocalizedString>().HaveConversion<LocalizedStringConverter>();
    }

    /// <inheritdoc />
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        base.OnModelCreating(modelBuilder);

        // The data model classes are the bases of the entity classes; they are no entities of their own.
        foreach (var baseType in ModelTypes.SelectMany(BaseTypesOf).Distinct())
        {
            modelBuilder.Ignore(baseType);
        }

        var idGenerator = new GuidV7ValueGeneratorFactory();
        foreach (var type in ModelTypes)
        {
            var entity = modelBuilder.Entity(type);

            // References and collections of the data model bases are mapped by the Raw members.
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                         .Where(p => p.DeclaringType?.Namespace != type.Namespace && !p.PropertyType.IsValueType && p.PropertyType != typeof(string) && p.PropertyType != typeof(byte[])))
            {
                entity.Ignore(property.Name);
            }

            var id = type.GetProperty(nameof(IIdentifiable.Id), BindingFlags.Public | BindingFlags.Instance);
            if (id?.PropertyType == typeof(Guid))
            {
                entity.HasKey(id.Name);
                entity.Property(id.Name).ValueGeneratedOnAdd().HasValueGenerator((p, t) => idGenerator.Create(p, t));
            }
            else
            {
                // A join entity: its key are the keys of both linked entities.
                entity.HasKey(type.GetProperties().Where(p => p.PropertyType == typeof(Guid)).Select(p => p.Name).ToArray());
            }
        }

        // The quests a monster gives hold it by their own column, apart from their quest giver.
        modelBuilder.Entity<Model.MonsterDefinition>().HasMany(m => m.RawQuests).WithOne().HasForeignKey("MonsterDefinitionId");
        modelBuilder.Entity<Model.ItemSlotType>().Ignore("ItemSlots");

        // Rows which name their account, guild, character or item definition by its id alone belong to it.
        modelBuilder.Entity<Model.AccountExternalLink>().HasOne<Model.Account>().WithMany().HasForeignKey(e => e.AccountId);
        modelBuilder.Entity<Model.AssetOperation>().HasOne<Model.Account>().WithMany().HasForeignKey(e => e.AccountId);
        modelBuilder.Entity<Model.CashShopCoinGrant>().HasOne<Model.Account>().WithMany().HasForeignKey(e => e.AccountId);
        modelBuilder.Entity<Model.CashShopStorageItem>().HasOne<Model.Account>().WithMany().HasForeignKey(e => e.AccountId);
        modelBuilder.Entity<Model.JewelBankBalance>().HasOne<Model.Account>().WithMany().HasForeignKey(e => e.AccountId);
        modelBuilder.Entity<Model.CastleSiegeData>().HasOne<Model.Guild>().WithMany().HasForeignKey(e => e.OwnerGuildId).OnDelete(DeleteBehavior.SetNull);
        modelBuilder.Entity<Model.CastleSiegeGuild>().HasOne<Model.Guild>().WithMany().HasForeignKey(e => e.GuildId);
        modelBuilder.Entity<Model.GuildChatBinding>().HasOne<Model.Guild>().WithMany().HasForeignKey(e => e.GuildId);
        modelBuilder.Entity<Model.GensAbuse>().HasOne<Model.Character>().WithMany().HasForeignKey(e => e.KillerId);
        modelBuilder.Entity<Model.GensAbuse>().HasOne<Model.Character>().WithMany().HasForeignKey(e => e.VictimId);
        modelBuilder.Entity<Model.GensMember>().HasOne<Model.Character>().WithMany().HasForeignKey(e => e.CharacterId);
        modelBuilder.Entity<Model.CastleSiegePendingReward>().HasOne<Model.Character>().WithMany().HasForeignKey(e => e.CharacterId);
        modelBuilder.Entity<Model.CastleSiegePendingReward>().HasOne<Model.ItemDefinition>().WithMany().HasForeignKey(e => e.ItemDefinitionId);
        modelBuilder.Entity<Model.ChatServerEndpoint>().HasOne<Model.ChatServerDefinition>().WithMany().HasForeignKey("ChatServerDefinitionId");

        // A row goes with the one that holds it in a collection or (one-to-one in the compiled model) by one of the
        // CascadingReferences; the castle siege configuration's maps and items refuse the delete of what they name.
        foreach (var foreignKey in modelBuilder.Model.GetEntityTypes().SelectMany(t => t.GetDeclaredForeignKeys()).Where(k => !k.IsRequired).ToList())
        {
            var reference = $"{foreignKey.DeclaringEntityType.ClrType.Name}.{foreignKey.DependentToPrincipal?.Name}";
            if (foreignKey.PrincipalToDependent?.IsCollection == true || CascadingReferences.Contains(reference))
            {
                foreignKey.DeleteBehavior = DeleteBehavior.Cascade;
            }
            else if (reference is "CastleSiegeConfiguration.RawCastleSiegeMapDefinition" or "CastleSiegeConfiguration.RawLandOfTrialsMapDefinition"
                     or "CastleSiegeConfiguration.RawRewardItemDefinition" or "CastleSiegeConfiguration.RawSignOfLordItemDefinition")
            {
                foreignKey.DeleteBehavior = DeleteBehavior.Restrict;
            }
        }

        // A power-up value keeps its constant element in these columns, through the properties and not the fields of its base.
        var powerUpValue = modelBuilder.Entity<Model.PowerUpDefinitionValue>();
        powerUpValue.Property(v => v.Value).UsePropertyAccessMode(PropertyAccessMode.Property);
        powerUpValue.Property(v => v.AggregateType).UsePropertyAccessMode(PropertyAccessMode.Property);
    }

    /// <summary>
    /// Gets the references (entity class and navigation) whose target takes the referencing row along when deleted.
    /// </summary>
    private static string[] CascadingReferences { get; } =
    [
        "BattleZoneDefinition.RawGround", "BattleZoneDefinition.RawLeftGoal", "BattleZoneDefinition.RawRightGoal",
        "CastleSiegeConfiguration.RawAttackRespawnArea", "CastleSiegeConfiguration.RawDefenseRespawnArea", "CharacterClass.RawComboDefinition",
        "GameConfiguration.RawCashShopConfiguration", "GameConfiguration.RawCastleSiegeConfiguration", "GameConfiguration.RawDuelConfiguration",
        "GameMapDefinition.RawBattleZone", "IncreasableItemOption.RawPowerUpDefinition", "ItemCrafting.RawSimpleCraftingSettings",
        "ItemOption.RawPowerUpDefinition", "ItemOptionCombinationBonus.RawBonus", "ItemOptionOfLevel.RawPowerUpDefinition",
        "LetterBody.RawSenderAppearance", "MiniGameChangeEvent.RawSpawnArea", "MonsterDefinition.RawMerchantStore", "QuestReward.RawItemReward",
        "Skill.RawAreaSkillSettings", "Skill.RawMasterDefinition", "MiniGameRankingEntry.RawCharacter", "MiniGameRankingEntry.RawMiniGame",
    ];

    private static IEnumerable<Type> BaseTypesOf(Type type)
    {
        for (var baseType = type.BaseType; baseType is not null && baseType != typeof(object); baseType = baseType.BaseType)
        {
            yield return baseType;
        }
    }

    /// <summary>
    /// Stores a <see cref="LocalizedString"/> by its value.
    /// </summary>
    private sealed class LocalizedStringConverter : ValueConverter<LocalizedString, string>
    {
        public LocalizedStringConverter()
            : base(v => v.Value ?? string.Empty, v => new LocalizedString(v))
        {
        }
    }
}

/*
 * Builds, once per process, the runtime model for the MiniGameRankingEntryTypedContext. It holds
 * three entity types: character, mini-game definition and ranking entry. The static constructor
 * fills the model through Initialize, finalizes it and stores the result in _instance, which
 * Instance exposes as IModel. Initialize must create all entity types before their foreign keys
 * and annotations, because those steps look up properties and keys that Create registers.
 */
namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForMiniGameRankingEntryTypedContext
{
    using System;
    using System.Threading;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Metadata;
    using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

    [DbContext(typeof(global::RENVOLOR.Persistence.EntityFramework.TypedContexts.MiniGameRankingEntryTypedContext))]
    public class MiniGameRankingEntryTypedContextModel : RuntimeModel
    {
        /// <summary>
        /// The switch is read once, from the AppContext switch named in the code. It decides
        /// whether Initialize runs on the calling thread or on a separate one. This static field
        /// initializer runs before the static constructor body, so the flag is set when that body
        /// reads it.
        /// </summary>
        private static readonly bool _useOldBehavior31751 =
            global::System.AppContext.TryGetSwitch("Microsoft.EntityFrameworkCore.Issue31751", out var enabled31751) && enabled31751;

        /// <summary>
        /// Runs once per AppDomain, on first access to the type. Any exception thrown while
        /// building the model surfaces as a TypeInitializationException.
        /// </summary>
        static MiniGameRankingEntryTypedContextModel()
        {
            var model = new MiniGameRankingEntryTypedContextModel();
            if (_useOldBehavior31751)
            {
                model.Initialize();
            }
            else
            {
                // Unless the switch is on, Initialize runs on a dedicated thread with a stack of
                // 10 * 1024 * 1024 = 10,485,760 bytes. Join blocks until it finishes, so
                // FinalizeModel never sees a half-built model.
                var thread = new Thread(model.Initialize, 10 * 1024 * 1024);
                thread.Start();
                thread.Join();
            }

            _instance = (MiniGameRankingEntryTypedContextModel)model.FinalizeModel();
        }

        /// <summary>
        /// entityTypeCount 3 matches the three Create calls in Initialize, and the constructor is
        /// private so the static constructor builds the only instance.
        /// </summary>
        private MiniGameRankingEntryTypedContextModel()
            : base(skipDetectChanges: false, modelId: new Guid("de359ba4-f4ef-407d-8009-6b25d0e24e94"), entityTypeCount: 3)
        {
        }

        private static MiniGameRankingEntryTypedContextModel _instance;
        public static IModel Instance => _instance;

        private void Initialize()
        {
            // All three entity types are created first, then the two foreign keys, then the
            // annotations. The foreign keys resolve the principals' Id keys, which must already
            // exist. The mini-game definition's metadata is reused from the ForEntityDataContext
            // namespace.
            var character = global::RENVOLOR.Persistence.EntityFramework.CompiledModels.ForMiniGameRankingEntryTypedContext.CharacterEntityType.Create(this);
            var miniGameDefinition = global::RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext.MiniGameDefinitionEntityType.Create(this);
            var miniGameRankingEntry = global::RENVOLOR.Persistence.EntityFramework.CompiledModels.ForMiniGameRankingEntryTypedContext.MiniGameRankingEntryEntityType.Create(this);

            global::RENVOLOR.Persistence.EntityFramework.CompiledModels.ForMiniGameRankingEntryTypedContext.MiniGameRankingEntryEntityType.CreateForeignKey1(miniGameRankingEntry, character);
            global::RENVOLOR.Persistence.EntityFramework.CompiledModels.ForMiniGameRankingEntryTypedContext.MiniGameRankingEntryEntityType.CreateForeignKey2(miniGameRankingEntry, miniGameDefinition);

            global::RENVOLOR.Persistence.EntityFramework.CompiledModels.ForMiniGameRankingEntryTypedContext.CharacterEntityType.CreateAnnotations(character);
            global::RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext.MiniGameDefinitionEntityType.CreateAnnotations(miniGameDefinition);
            global::RENVOLOR.Persistence.EntityFramework.CompiledModels.ForMiniGameRankingEntryTypedContext.MiniGameRankingEntryEntityType.CreateAnnotations(miniGameRankingEntry);

            // This model-wide default would make database identity columns. Every ranking-entry
            // property opts out with None.
            AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn);
            AddAnnotation("ProductVersion", "10.0.2");
            // 63 is the PostgreSQL limit on identifier length, which EF Core takes into account
            // when it builds names such as those of constraints and indexes.
            AddAnnotation("Relational:MaxIdentifierLength", 63);
        }
    }
}

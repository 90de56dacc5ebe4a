/*
 * Holds the single finalized EF Core model for CastleSiegeDataTypedContext, built once in the
 * static constructor. Initialize creates the three entity types, links the guild and NPC state
 * types to CastleSiegeData by foreign keys, and then adds table annotations and model-wide Npgsql
 * settings. FinalizeModel seals the result, and Instance exposes it.
 */
#pragma warning disable 219, 612
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForCastleSiegeDataTypedContext
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.DbContextAttribute(typeof(global::RENVOLOR.Persistence.EntityFramework.TypedContexts.CastleSiegeDataTypedContext))]
    public class CastleSiegeDataTypedContextModel : RuntimeModel
    {
        /// <summary>
        /// Read once from an AppContext switch. Only when the switch exists and is true does
        /// Initialize run on the calling thread instead of on a separate thread.
        /// </summary>
        private static readonly bool _useOldBehavior31751 =
            global::System.AppContext.TryGetSwitch("Microsoft.EntityFrameworkCore.Issue31751", out var enabled31751) && enabled31751;

        static CastleSiegeDataTypedContextModel()
        {
            var model = new CastleSiegeDataTypedContextModel();

            if (_useOldBehavior31751)
            {
                model.Initialize();
            }
            else
            {
                // Otherwise Initialize runs on a new thread with a 10 MiB stack. Join blocks until
                // it finishes, so the model is complete before FinalizeModel runs.
                var thread = new global::System.Threading.Thread(() => model.Initialize(), 10 * 1024 * 1024);
                thread.Start();
                thread.Join();
            }

            _instance = (CastleSiegeDataTypedContextModel)model.FinalizeModel();
        }

        private static CastleSiegeDataTypedContextModel _instance;
        public static IModel Instance => _instance;

        private void Initialize()
        {
            // Entity types are created before any foreign key because each CreateForeignKey1 needs
            // both its dependent and its principal type already in the model; annotations come
            // last, once the structure is in place.
            var castleSiegeData = CastleSiegeDataEntityType.Create(this);
            var castleSiegeGuild = CastleSiegeGuildEntityType.Create(this);
            var castleSiegeNpcState = CastleSiegeNpcStateEntityType.Create(this);

            CastleSiegeGuildEntityType.CreateForeignKey1(castleSiegeGuild, castleSiegeData);
            CastleSiegeNpcStateEntityType.CreateForeignKey1(castleSiegeNpcState, castleSiegeData);

            CastleSiegeDataEntityType.CreateAnnotations(castleSiegeData);
            CastleSiegeGuildEntityType.CreateAnnotations(castleSiegeGuild);
            CastleSiegeNpcStateEntityType.CreateAnnotations(castleSiegeNpcState);

            AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.IdentityByDefaultColumn);
            AddAnnotation("ProductVersion", "10.0.2");
            AddAnnotation("Relational:MaxIdentifierLength", 63);
        }

        /// <summary>
        /// The entityTypeCount of 3 matches the three Create calls in Initialize.
        /// </summary>
        private CastleSiegeDataTypedContextModel()
            : base(skipDetectChanges: false, modelId: new Guid("9af8857a-464e-495e-b4b2-670cf2c02939"), entityTypeCount: 3)
        {
        }
    }
}

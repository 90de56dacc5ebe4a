/*
 * Builds the frozen EF Core model, once per process, for the context that holds only pending
 * castle-siege rewards. The static constructor creates the instance and runs Initialize, which
 * adds the single entity type and the model-wide annotations. It then finalizes the model, and
 * Instance hands that result to the context. Initialize must finish before FinalizeModel runs,
 * which is why the helper thread is joined.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForCastleSiegePendingRewardTypedContext
{
    [DbContext(typeof(global::RENVOLOR.Persistence.EntityFramework.TypedContexts.CastleSiegePendingRewardTypedContext))]
    public class CastleSiegePendingRewardTypedContextModel : RuntimeModel
    {
        /// <summary>
        /// Read once from an AppContext switch; when the switch exists and is true, Initialize runs
        /// on the calling thread instead of a separate one.
        /// </summary>
        private static readonly bool _useOldBehavior31751 =
            global::System.AppContext.TryGetSwitch("Microsoft.EntityFrameworkCore.Issue31751", out var enabled31751) && enabled31751;

        static CastleSiegePendingRewardTypedContextModel()
        {
            var model = new CastleSiegePendingRewardTypedContextModel();

            if (_useOldBehavior31751)
            {
                model.Initialize();
            }
            else
            {
                // Otherwise Initialize runs on a new thread with a 10485760-byte stack, and Join
                // blocks until it ends so FinalizeModel sees a complete model.
                var thread = new global::System.Threading.Thread(start: model.Initialize, maxStackSize: 10485760);
                thread.Start();
                thread.Join();
            }

            _instance = (CastleSiegePendingRewardTypedContextModel)model.FinalizeModel();
        }

        /// <summary>
        /// entityTypeCount 1 matches the single Create call in Initialize.
        /// </summary>
        private CastleSiegePendingRewardTypedContextModel()
            : base(skipDetectChanges: false, modelId: new Guid("665d015e-784e-463e-83b5-0626ef63126a"), entityTypeCount: 1)
        {
        }

        private static CastleSiegePendingRewardTypedContextModel _instance;
        public static IModel Instance => _instance;

        private void Initialize()
        {
            var castleSiegePendingReward = CastleSiegePendingRewardEntityType.Create(this);

            CastleSiegePendingRewardEntityType.CreateAnnotations(castleSiegePendingReward);

            // This is the model default; the entity's Id annotation overrides it with None.
            AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn);
            AddAnnotation("ProductVersion", "10.0.2");
            // 63 matches PostgreSQL's identifier length limit.
            AddAnnotation("Relational:MaxIdentifierLength", 63);
        }
    }
}

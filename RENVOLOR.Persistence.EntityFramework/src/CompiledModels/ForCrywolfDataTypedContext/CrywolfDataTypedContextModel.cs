/*
 * Builds and freezes the EF Core model, once per process, for the context that holds only Crywolf
 * state. The static constructor runs Initialize to add the entity type and the model-wide
 * annotations, then calls FinalizeModel, and Instance exposes the result.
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

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForCrywolfDataTypedContext
{
    [DbContext(typeof(global::RENVOLOR.Persistence.EntityFramework.TypedContexts.CrywolfDataTypedContext))]
    public class CrywolfDataTypedContextModel : RuntimeModel
    {
        /// <summary>
        /// When this AppContext switch is set and true, Initialize runs on the calling thread.
        /// </summary>
        private static readonly bool _useOldBehavior31751 =
            global::System.AppContext.TryGetSwitch("Microsoft.EntityFrameworkCore.Issue31751", out var enabled31751) && enabled31751;

        static CrywolfDataTypedContextModel()
        {
            var model = new CrywolfDataTypedContextModel();

            if (_useOldBehavior31751)
            {
                model.Initialize();
            }
            else
            {
                // Otherwise a thread with a 10485760-byte stack runs Initialize, and Join waits
                // for it so finalization sees every annotation.
                var thread = new global::System.Threading.Thread(start: model.Initialize, maxStackSize: 10485760);
                thread.Start();
                thread.Join();
            }

            _instance = (CrywolfDataTypedContextModel)model.FinalizeModel();
        }

        /// <summary>
        /// entityTypeCount 1 matches the single Create call.
        /// </summary>
        private CrywolfDataTypedContextModel()
            : base(skipDetectChanges: false, modelId: new Guid("f4ab88ca-b7b4-48c3-ae17-2d178c461cde"), entityTypeCount: 1)
        {
        }

        private static CrywolfDataTypedContextModel _instance;
        public static IModel Instance => _instance;

        private void Initialize()
        {
            var crywolfData = CrywolfDataEntityType.Create(this);

            CrywolfDataEntityType.CreateAnnotations(crywolfData);

            // This is the model-wide default; Id overrides it with None.
            AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn);
            AddAnnotation("ProductVersion", "10.0.2");
            // 63 matches PostgreSQL's identifier length limit.
            AddAnnotation("Relational:MaxIdentifierLength", 63);
        }
    }
}

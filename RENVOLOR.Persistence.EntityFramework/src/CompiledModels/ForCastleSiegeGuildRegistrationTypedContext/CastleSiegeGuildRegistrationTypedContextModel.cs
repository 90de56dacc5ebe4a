/*
 * Builds the one runtime model for CastleSiegeGuildRegistrationTypedContext inside the static
 * constructor and exposes it through Instance. The constructor creates an empty model and runs
 * Initialize to add the single entity type and the model-wide PostgreSQL settings. It then
 * finalizes the model and stores the result.
 */
using System;
using RENVOLOR.Persistence.EntityFramework.TypedContexts;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Microsoft.EntityFrameworkCore.Metadata.Conventions.Infrastructure;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForCastleSiegeGuildRegistrationTypedContext
{
    [DbContext(typeof(CastleSiegeGuildRegistrationTypedContext))]
    public class CastleSiegeGuildRegistrationTypedContextModel : RuntimeModel
    {
        /// <summary>
        /// Read once from the AppContext switch; it is true only when the switch exists and is set
        /// to true.
        /// </summary>
        private static readonly bool _useOldBehavior31751 =
            System.AppContext.TryGetSwitch("Microsoft.EntityFrameworkCore.Issue31751", out var enabled31751) && enabled31751;

        static CastleSiegeGuildRegistrationTypedContextModel()
        {
            var model = new CastleSiegeGuildRegistrationTypedContextModel();
            if (_useOldBehavior31751)
            {
                model.Initialize();
            }
            else
            {
                // Otherwise Initialize runs on a new thread with a stack of 10 * 1024 * 1024 =
                // 10,485,760 bytes. Join blocks until that thread finishes, so the model is
                // complete before FinalizeModel is called.
                var thread = new System.Threading.Thread(RunInitialization, 10 * 1024 * 1024);
                thread.Start();
                thread.Join();

                void RunInitialization()
                {
                    model.Initialize();
                }
            }

            _instance = (CastleSiegeGuildRegistrationTypedContextModel)model.FinalizeModel();
        }

        /// <summary>
        /// entityTypeCount 1 matches the single entity type that Initialize adds; modelId is a
        /// fixed value for this model.
        /// </summary>
        private CastleSiegeGuildRegistrationTypedContextModel()
            : base(skipDetectChanges: false, modelId: new Guid("1a4a5ef5-8393-479a-9a40-db33ae7f8892"), entityTypeCount: 1)
        {
        }

        private static CastleSiegeGuildRegistrationTypedContextModel _instance;
        public static IModel Instance => _instance;

        private void Initialize()
        {
            var castleSiegeGuildRegistration = CastleSiegeGuildRegistrationEntityType.Create(this);

            CastleSiegeGuildRegistrationEntityType.CreateAnnotations(castleSiegeGuildRegistration);

            // This is the model-wide default for PostgreSQL value generation, which each property
            // of the entity overrides with None. MaxIdentifierLength 63 matches PostgreSQL's limit
            // on identifier length.
            AddAnnotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn);
            AddAnnotation("ProductVersion", "10.0.2");
            AddAnnotation("Relational:MaxIdentifierLength", 63);
        }
    }
}

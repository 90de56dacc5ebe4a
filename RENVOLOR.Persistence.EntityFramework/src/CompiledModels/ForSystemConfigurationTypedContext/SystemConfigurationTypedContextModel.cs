/*
 * Builds the Entity Framework Core runtime model for SystemConfigurationTypedContext, which holds
 * one entity type defined by SystemConfigurationEntityType from the ForEntityDataContext
 * namespace. The static constructor creates an instance and runs Initialize to register that
 * entity type and the model-level PostgreSQL annotations. It then finalizes the model and stores
 * the result, which Instance returns. Initialize must complete before FinalizeModel runs.
 */
#pragma warning disable 219, 612, 618
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForSystemConfigurationTypedContext
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContextAttribute(typeof(global::RENVOLOR.Persistence.EntityFramework.TypedContexts.SystemConfigurationTypedContext))]
    public class SystemConfigurationTypedContextModel : Microsoft.EntityFrameworkCore.Metadata.RuntimeModel
    {
        private static readonly bool _useOldBehavior31751;
        private static SystemConfigurationTypedContextModel _instance;
        
        static SystemConfigurationTypedContextModel()
        {
            // The switch is read once per process. If it is missing or false, Initialize runs on a
            // separate thread.
            _useOldBehavior31751 = global::System.AppContext.TryGetSwitch("Microsoft.EntityFrameworkCore.Issue31751", out var enabled31751) && enabled31751;
            {
                var model = new SystemConfigurationTypedContextModel();
                if (_useOldBehavior31751)
                {
                    model.Initialize();
                }
                else
                {
                    // The thread is given a 10,485,760-byte (10 MiB) stack for Initialize. Join
                    // blocks until it ends, so finalization never sees a half-built model.
                    var thread = new System.Threading.Thread(start: () => model.Initialize(), maxStackSize: 10485760);
                    thread.Start();
                    thread.Join();

                }

                // Instance exposes the finalized model, not the one that was built.
                _instance = (SystemConfigurationTypedContextModel)model.FinalizeModel();
            }
        }

        /// <summary>
        /// entityTypeCount 1 matches the single entity type that Initialize adds.
        /// </summary>
        private SystemConfigurationTypedContextModel()
            : base(skipDetectChanges: false, modelId: new global::System.Guid("e8c68da5-edd6-4064-82af-868034786261"), entityTypeCount: 1, typeConfigurationCount: 0)
        {
        }

        public static global::Microsoft.EntityFrameworkCore.Metadata.IModel Instance
        {
            get => _instance;
        }
        
        private void Initialize()
        {
            // Create adds the entity type to this model before CreateAnnotations annotates it.
            var systemConfigurationEntityType = global::RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext.SystemConfigurationEntityType.Create(this);

            global::RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext.SystemConfigurationEntityType.CreateAnnotations(systemConfigurationEntityType);

            AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.IdentityByDefaultColumn);
            AddAnnotation("ProductVersion", "10.0.2");
            // PostgreSQL limits identifier names to 63 characters.
            AddAnnotation("Relational:MaxIdentifierLength", 63);
        }
    }
}

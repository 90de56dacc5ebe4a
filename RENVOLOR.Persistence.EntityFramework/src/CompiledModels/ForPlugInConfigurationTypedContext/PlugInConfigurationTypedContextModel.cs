/*
 * Builds the read-only EF Core model for PlugInConfigurationTypedContext once per process and
 * exposes it through Instance. The model holds two entity types, GameConfiguration and
 * PlugInConfiguration. Initialize creates both types first, then the foreign key, which looks up
 * their properties and keys, and then the annotations; FinalizeModel runs last.
 */
#pragma warning disable 219, 612, 618
#nullable enable

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForPlugInConfigurationTypedContext
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(global::RENVOLOR.Persistence.EntityFramework.TypedContexts.PlugInConfigurationTypedContext))]
    public class PlugInConfigurationTypedContextModel : global::Microsoft.EntityFrameworkCore.Metadata.RuntimeModel
    {
        /// <summary>
        /// When this switch is set to true, Initialize runs on the calling thread. Otherwise it
        /// runs on a separate thread with a 10 MB stack (10 * 1024 * 1024 = 10,485,760 bytes). Join
        /// waits for that thread, so FinalizeModel always sees a fully built model.
        /// </summary>
        private static readonly bool _useOldBehavior31751 =
            global::System.AppContext.TryGetSwitch("Microsoft.EntityFrameworkCore.Issue31751", out var enabled31751) && enabled31751;

        static PlugInConfigurationTypedContextModel()
        {
            var model = new PlugInConfigurationTypedContextModel();
            if (_useOldBehavior31751)
            {
                model.Initialize();
            }
            else
            {
                var thread = new global::System.Threading.Thread(RunInitialization, 10 * 1024 * 1024);
                thread.Start();
                thread.Join();

                void RunInitialization()
                {
                    model.Initialize();
                }
            }

            _instance = (PlugInConfigurationTypedContextModel)model.FinalizeModel();
        }

        private static PlugInConfigurationTypedContextModel _instance;
        public static global::Microsoft.EntityFrameworkCore.Metadata.IModel Instance => _instance;

        private void Initialize()
        {
            // GameConfigurationEntityType is taken from the ForEntityDataContext compiled model.
            // It must exist before CreateForeignKey1 runs.
            var gameConfiguration = global::RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext.GameConfigurationEntityType.Create(this);
            var plugInConfiguration = PlugInConfigurationEntityType.Create(this);

            PlugInConfigurationEntityType.CreateForeignKey1(plugInConfiguration, gameConfiguration);

            global::RENVOLOR.Persistence.EntityFramework.CompiledModels.ForEntityDataContext.GameConfigurationEntityType.CreateAnnotations(gameConfiguration);
            PlugInConfigurationEntityType.CreateAnnotations(plugInConfiguration);

            // These are the model-wide defaults, which each property above overrides with None.
            // The value 63 is PostgreSQL's identifier length limit.
            AddAnnotation("Npgsql:ValueGenerationStrategy", global::Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.IdentityByDefaultColumn);
            AddAnnotation("ProductVersion", "10.0.2");
            AddAnnotation("Relational:MaxIdentifierLength", 63);
        }

        /// <summary>
        /// The constructor is private, so only the static constructor creates an instance.
        /// entityTypeCount 2 matches the two Create calls in Initialize.
        /// </summary>
        private PlugInConfigurationTypedContextModel()
            : base(skipDetectChanges: false, modelId: new global::System.Guid("916c3d6e-1202-4e8d-81bc-65c28d687fa5"), entityTypeCount: 2)
        {
        }
    }
}

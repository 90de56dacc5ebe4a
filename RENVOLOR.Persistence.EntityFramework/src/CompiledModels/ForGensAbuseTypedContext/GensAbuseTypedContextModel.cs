/*
 * Builds and holds the one finalized EF Core model used by GensAbuseTypedContext. The static
 * constructor creates the model and runs Initialize, which registers the GensAbuse entity and the
 * model-wide Npgsql annotations. It then finalizes the model and stores the result, which Instance
 * returns.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;

namespace RENVOLOR.Persistence.EntityFramework.CompiledModels.ForGensAbuseTypedContext
{
    [DbContext(typeof(RENVOLOR.Persistence.EntityFramework.TypedContexts.GensAbuseTypedContext))]
    public class GensAbuseTypedContextModel : RuntimeModel
    {
        /// <summary>
        /// This switch is read once during type initialization. When it is set to true, Initialize
        /// runs on the calling thread instead of on a dedicated thread.
        /// </summary>
        private static readonly bool _useOldBehavior31751 =
            System.AppContext.TryGetSwitch("Microsoft.EntityFrameworkCore.Issue31751", out var enabled31751) && enabled31751;

        static GensAbuseTypedContextModel()
        {
            var model = new GensAbuseTypedContextModel();

            if (_useOldBehavior31751)
            {
                model.Initialize();
            }
            else
            {
                // The dedicated thread gets a stack of 10 * 1024 * 1024 = 10,485,760 bytes. Join
                // blocks until Initialize finishes, so FinalizeModel never sees a partly built
                // model.
                var thread = new System.Threading.Thread(model.Initialize, 10 * 1024 * 1024);
                thread.Start();
                thread.Join();
            }

            _instance = (GensAbuseTypedContextModel)model.FinalizeModel();
        }

        private GensAbuseTypedContextModel()
            : base(skipDetectChanges: false, modelId: new System.Guid("88369fa9-1b7c-4544-8591-a2eed192e285"), entityTypeCount: 1)
        {
        }

        private static GensAbuseTypedContextModel _instance;
        public static IModel Instance => _instance;

        private void Initialize()
        {
            var gensAbuse = GensAbuseEntityType.Create(this);

            GensAbuseEntityType.CreateAnnotations(gensAbuse);

            AddAnnotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.IdentityByDefaultColumn);
            AddAnnotation("ProductVersion", "10.0.2");
            // A value of 63 matches PostgreSQL's identifier length limit.
            AddAnnotation("Relational:MaxIdentifierLength", 63);
        }
    }
}

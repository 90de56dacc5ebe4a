#pragma warning disable 1591

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(global::RENVOLOR.Persistence.EntityFramework.EntityDataContext))]
    [global::Microsoft.EntityFrameworkCore.Migrations.Migration("20261213160002_AddCrywolfEvent")]
    public partial class AddCrywolfEvent
    {
    }
}
#pragma warning restore 1591

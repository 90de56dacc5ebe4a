#pragma warning disable 1591

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(global::RENVOLOR.Persistence.EntityFramework.EntityDataContext))]
    [global::Microsoft.EntityFrameworkCore.Migrations.Migration("20261025101727_AddContentActivation")]
    public partial class AddContentActivation
    {
    }
}
#pragma warning restore 1591

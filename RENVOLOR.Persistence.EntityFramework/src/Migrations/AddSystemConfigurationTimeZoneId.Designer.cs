#pragma warning disable 1591

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(global::RENVOLOR.Persistence.EntityFramework.EntityDataContext))]
    [global::Microsoft.EntityFrameworkCore.Migrations.Migration("20261213160001_AddSystemConfigurationTimeZoneId")]
    public partial class AddSystemConfigurationTimeZoneId
    {
    }
}
#pragma warning restore 1591

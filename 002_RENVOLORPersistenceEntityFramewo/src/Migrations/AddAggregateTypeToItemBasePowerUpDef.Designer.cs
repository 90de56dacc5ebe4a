using RENVOLOR.Persistence.EntityFramework;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    [DbContext(typeof(EntityDataContext))]
    [Migration("20240816132011_AddAggregateTypeToItemBasePowerUpDef")]
    public partial class AddAggregateTypeToItemBasePowerUpDef : Migration
    {
    }
}

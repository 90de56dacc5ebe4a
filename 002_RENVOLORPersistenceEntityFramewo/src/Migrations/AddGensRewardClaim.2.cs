#nullable disable

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace RENVOLOR.Persistence.EntityFramework.Migrations {
    [DbContext(typeof(EntityDataContext))]
    [Migration("20261001053747_AddGensRewardClaim")]
    public partial class AddGensRewardClaim : Migration
    {
    }
}

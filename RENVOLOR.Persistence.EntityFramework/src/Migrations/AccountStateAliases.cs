using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    /// <summary>
    /// AccountState's second names (Offline, Online, Joining, Channeling, SwitchingCharacter, CashShop) had the
    /// values 15 to 20; they are the states 0 to 5 now, so an account stored with one of them gets that state.
    /// </summary>
    [DbContext(typeof(EntityDataContext))]
    [Migration("20261219000002_AccountStateAliases")]
    public partial class AccountStateAliases : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql("""UPDATE data."Account" SET "State" = "State" - 15 WHERE "State" BETWEEN 15 AND 20;""");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}

/*
 * Gives data.Account a required boolean IsTemplate column in Up and removes it in Down, so the two
 * methods undo each other's schema change.
 */
using RENVOLOR.Persistence.EntityFramework;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(EntityDataContext))]
    [Migration("20250114201231_AddAccountIsTemplate")]
    public partial class AddAccountIsTemplate : Migration {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is NOT NULL, so the false default fills every account row that exists
            // when the migration runs.
            migrationBuilder.AddColumn<bool>(
                name: "IsTemplate",
                schema: "data",
                table: "Account",
                type: "boolean",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Any template flags set since Up are lost, and reapplying Up brings them back as
            // false.
            migrationBuilder.DropColumn(
                name: "IsTemplate",
                schema: "data",
                table: "Account");
        }
    }
}

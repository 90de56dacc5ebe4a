/*
 * Adds a required boolean ClampMoneyOnPickup setting to config.GameConfiguration in Up, and Down
 * removes the same column, so applying and reverting are symmetric in schema.
 */
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
#nullable disable
#pragma warning disable CA1861

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    [DbContext(typeof(EntityDataContext))]
    [Migration("20251116031101_AddClampMoneyOnPickup")]
    public partial class AddClampMoneyOnPickup : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every existing game configuration row gets false, because a NOT NULL column added to
            // a populated table must carry a default.
            migrationBuilder.AddColumn<bool>(
                name: "ClampMoneyOnPickup",
                schema: "config",
                table: "GameConfiguration",
                type: "boolean",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The stored setting is lost with the column, and running Up again resets it to false.
            migrationBuilder.DropColumn(
                name: "ClampMoneyOnPickup",
                schema: "config",
                table: "GameConfiguration");
        }
    }
}

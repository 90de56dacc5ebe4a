/*
 * Adds a required interval column ItemDropDuration to config.GameConfiguration, filling existing
 * rows with one minute, and drops it on rollback. The attributes bind the migration to
 * EntityDataContext, and its identifier sets its order among other migrations.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Internal;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    [DbContext(typeof(EntityDataContext))]
    [Migration("20221128204928_AddItemDropDuration")]
    public partial class AddItemDropDuration : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing configurations get the one minute which new ones start with.
            migrationBuilder.AddColumn<TimeSpan>(
                name: "ItemDropDuration",
                schema: "config",
                table: "GameConfiguration",
                type: "interval",
                nullable: false,
                defaultValue: TimeSpan.FromMinutes(1));
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back discards every stored duration, so reapplying Up resets all rows to one
            // minute.
            migrationBuilder.DropColumn(
                name: "ItemDropDuration",
                schema: "config",
                table: "GameConfiguration");
        }
    }
}

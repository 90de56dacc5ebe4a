/*
 * Adds a required boolean PreventExperienceOverflow column to config.GameConfiguration when the
 * migration is applied, and drops it again when the migration is reverted.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(EntityDataContext))]
    [Migration("20251117222914_PreventExperienceOverflowToggle")]
    public partial class PreventExperienceOverflowToggle : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so rows that already exist need a value. The default of
            // false fills every existing configuration row.
            migrationBuilder.AddColumn<bool>(
                name: "PreventExperienceOverflow",
                schema: "config",
                table: "GameConfiguration",
                type: "boolean",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards the stored flags, so reapplying Up sets every row back
            // to false.
            migrationBuilder.DropColumn(
                name: "PreventExperienceOverflow",
                schema: "config",
                table: "GameConfiguration");
        }
    }
}

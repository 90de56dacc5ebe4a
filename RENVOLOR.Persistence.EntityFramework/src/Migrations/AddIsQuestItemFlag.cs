/*
 * Entity Framework Core migration that adds a non-nullable boolean IsQuestItem column to the
 * config.ItemDefinition table when applied, and removes that column when rolled back.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    [global::Microsoft.EntityFrameworkCore.Infrastructure.DbContextAttribute(typeof(global::RENVOLOR.Persistence.EntityFramework.EntityDataContext))]
    [global::Microsoft.EntityFrameworkCore.Migrations.MigrationAttribute("20260710205741_AddIsQuestItemFlag")]
    public partial class AddIsQuestItemFlag : global::Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        /// <inheritdoc />
        protected override void Up(global::Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            // The default of false lets the non-nullable column be added to a table that already
            // has rows, because each existing item definition gets false.
            migrationBuilder.AddColumn<bool>(
                name: "IsQuestItem",
                schema: "config",
                table: "ItemDefinition",
                type: "boolean",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(global::Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            // Rolling back discards every stored IsQuestItem value; applying Up again recreates
            // the column with all rows false.
            migrationBuilder.DropColumn(
                name: "IsQuestItem",
                schema: "config",
                table: "ItemDefinition");
        }
    }
}

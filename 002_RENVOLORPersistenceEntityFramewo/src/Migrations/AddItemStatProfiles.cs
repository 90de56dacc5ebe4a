using RENVOLOR.Persistence.EntityFramework;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    /// <inheritdoc />
    public partial class AddItemStatProfiles : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign key goes first. ItemDefinition still points at ItemStatProfile, and
            // PostgreSQL will not drop a table that another table's key references.
            migrationBuilder.DropForeignKey(
                name: "FK_ItemDefinition_ItemStatProfile_StatProfileId",
                schema: "config",
                table: "ItemDefinition");

            migrationBuilder.DropTable(
                name: "ItemRequirementFormula",
                schema: "config");

            migrationBuilder.DropTable(
                name: "ItemStatTerms",
                schema: "config");

            migrationBuilder.DropTable(
                name: "ItemStatProfile",
                schema: "config");

            // This index covers StatProfileId, so it is removed before that column is dropped.
            migrationBuilder.DropIndex(
                name: "IX_ItemDefinition_StatProfileId",
                schema: "config",
                table: "ItemDefinition");

            // Dropping a column discards every value stored in it, so this rollback loses data for
            // existing items and configurations.
            migrationBuilder.DropColumn(
                name: "ExcellentBonus",
                schema: "config",
                table: "ItemDefinition");

            migrationBuilder.DropColumn(
                name: "ExcellentRaisesLevel",
                schema: "config",
                table: "ItemDefinition");

            migrationBuilder.DropColumn(
                name: "StatProfileId",
                schema: "config",
                table: "ItemDefinition");

            migrationBuilder.DropColumn(
                name: "AncientDropLevelBonus",
                schema: "config",
                table: "GameConfiguration");

            migrationBuilder.DropColumn(
                name: "ExcellentDropLevelBonus",
                schema: "config",
                table: "GameConfiguration");
        }
    }
}

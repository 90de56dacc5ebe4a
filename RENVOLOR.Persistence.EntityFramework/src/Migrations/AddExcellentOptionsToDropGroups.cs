/*
 * Adds two nullable columns, a real-valued chance and an integer maximum, to both the
 * ItemDropItemGroup and DropItemGroup tables in the config schema, and removes them again on
 * rollback. Entity Framework Core runs Up when applying the migration and Down when reverting it,
 * and the DbContext attribute binds it to EntityDataContext.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    [DbContext(typeof(EntityDataContext))]
    [Migration("20261104173854_AddExcellentOptionsToDropGroups")]
    public partial class AddExcellentOptionsToDropGroups : Migration
    {
        /// <summary>
        /// Every new column is nullable, so rows that already exist need no default value and read
        /// as null after the upgrade.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The store type real holds this float column, and integer holds the int column that
            // follows.
            migrationBuilder.AddColumn<float>(
                name: "ExcellentOptionsAddChance",
                schema: "config",
                table: "ItemDropItemGroup",
                type: "real",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "ExcellentOptionsMaximumOptionsPerItem",
                schema: "config",
                table: "ItemDropItemGroup",
                type: "integer",
                nullable: true);

            // DropItemGroup gets the same two columns, with the same names and types as
            // ItemDropItemGroup above.
            migrationBuilder.AddColumn<float>(
                name: "ExcellentOptionsAddChance",
                schema: "config",
                table: "DropItemGroup",
                type: "real",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "ExcellentOptionsMaximumOptionsPerItem",
                schema: "config",
                table: "DropItemGroup",
                type: "integer",
                nullable: true);
        }

        /// <summary>
        /// Drops exactly the four columns that Up created, so any values stored in them are lost on
        /// rollback.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "ExcellentOptionsAddChance",
                schema: "config",
                table: "ItemDropItemGroup");

            migrationBuilder.DropColumn(
                name: "ExcellentOptionsMaximumOptionsPerItem",
                schema: "config",
                table: "ItemDropItemGroup");

            migrationBuilder.DropColumn(
                name: "ExcellentOptionsAddChance",
                schema: "config",
                table: "DropItemGroup");

            migrationBuilder.DropColumn(
                name: "ExcellentOptionsMaximumOptionsPerItem",
                schema: "config",
                table: "DropItemGroup");
        }
    }
}

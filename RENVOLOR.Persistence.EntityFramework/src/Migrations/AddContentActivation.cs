/*
 * Adds an IsActive flag and an IntroducedIn number to five config tables: CharacterClass,
 * GameMapDefinition, ItemDefinition, MiniGameDefinition and MonsterDefinition. Each pair is added
 * table by table in Up, and Down drops the same ten columns in the reverse order. Both columns are
 * NOT NULL, so their defaults decide what every existing row holds after the migration.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    public partial class AddContentActivation : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Content which existed before stays active; its version is not known, so it gets none.
            migrationBuilder.AddColumn<bool>(
                name: "IsActive",
                schema: "config",
                table: "CharacterClass",
                type: "boolean",
                nullable: false,
                defaultValue: true);

            // Integer and NOT NULL, so the default 0 is written to every existing class row.
            migrationBuilder.AddColumn<int>(
                name: "IntroducedIn",
                schema: "config",
                table: "CharacterClass",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            // The same pair for maps, again defaulting to true so existing maps stay active.
            migrationBuilder.AddColumn<bool>(
                name: "IsActive",
                schema: "config",
                table: "GameMapDefinition",
                type: "boolean",
                nullable: false,
                defaultValue: true);

            // Existing maps get 0 here, the same value given to classes.
            migrationBuilder.AddColumn<int>(
                name: "IntroducedIn",
                schema: "config",
                table: "GameMapDefinition",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            // Items follow the pattern: every existing item definition becomes active.
            migrationBuilder.AddColumn<bool>(
                name: "IsActive",
                schema: "config",
                table: "ItemDefinition",
                type: "boolean",
                nullable: false,
                defaultValue: true);

            // Each existing item definition gets 0, as the column is not nullable.
            migrationBuilder.AddColumn<int>(
                name: "IntroducedIn",
                schema: "config",
                table: "ItemDefinition",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            // Mini games that exist already are marked active by this default.
            migrationBuilder.AddColumn<bool>(
                name: "IsActive",
                schema: "config",
                table: "MiniGameDefinition",
                type: "boolean",
                nullable: false,
                defaultValue: true);

            // Existing mini game rows receive 0 as their IntroducedIn value.
            migrationBuilder.AddColumn<int>(
                name: "IntroducedIn",
                schema: "config",
                table: "MiniGameDefinition",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            // Monsters are the last table; existing monster definitions default to active.
            migrationBuilder.AddColumn<bool>(
                name: "IsActive",
                schema: "config",
                table: "MonsterDefinition",
                type: "boolean",
                nullable: false,
                defaultValue: true);

            // The last column of Up; existing monsters get 0 like every other table.
            migrationBuilder.AddColumn<int>(
                name: "IntroducedIn",
                schema: "config",
                table: "MonsterDefinition",
                type: "integer",
                nullable: false,
                defaultValue: 0);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Drops run in the reverse of Up, starting with monsters and ending with classes. The
            // stored flags and numbers are lost, so running Up again resets every row to active
            // and 0.
            migrationBuilder.DropColumn(
                name: "IntroducedIn",
                schema: "config",
                table: "MonsterDefinition");

            // IsActive goes after IntroducedIn for each table, mirroring the order in which Up
            // added them.
            migrationBuilder.DropColumn(
                name: "IsActive",
                schema: "config",
                table: "MonsterDefinition");

            // Mini game columns are removed next, in the same IntroducedIn-then-IsActive order.
            migrationBuilder.DropColumn(
                name: "IntroducedIn",
                schema: "config",
                table: "MiniGameDefinition");

            // Any mini game deactivated before the rollback becomes active if Up runs again.
            migrationBuilder.DropColumn(
                name: "IsActive",
                schema: "config",
                table: "MiniGameDefinition");

            // Item definitions lose their IntroducedIn values here.
            migrationBuilder.DropColumn(
                name: "IntroducedIn",
                schema: "config",
                table: "ItemDefinition");

            // Item activation state is discarded with this column.
            migrationBuilder.DropColumn(
                name: "IsActive",
                schema: "config",
                table: "ItemDefinition");

            // Map columns come after items, following the reversed table order.
            migrationBuilder.DropColumn(
                name: "IntroducedIn",
                schema: "config",
                table: "GameMapDefinition");

            // Map activation flags are dropped here.
            migrationBuilder.DropColumn(
                name: "IsActive",
                schema: "config",
                table: "GameMapDefinition");

            // Classes are handled last, because they were added first in Up.
            migrationBuilder.DropColumn(
                name: "IntroducedIn",
                schema: "config",
                table: "CharacterClass");

            // This removes the final column, leaving the five tables as they were before Up.
            migrationBuilder.DropColumn(
                name: "IsActive",
                schema: "config",
                table: "CharacterClass");
        }
    }
}

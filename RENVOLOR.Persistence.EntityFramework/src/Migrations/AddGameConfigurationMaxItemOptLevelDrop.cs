/*
 * Adds a non-nullable MaximumItemOptionLevelDrop column to config.GameConfiguration, and Down
 * removes it again.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations;

/// <inheritdoc />
[DbContext(typeof(EntityDataContext))]
[Migration("20241003093659_AddGameConfigurationMaxItemOptLevelDrop")]
public partial class AddGameConfigurationMaxItemOptLevelDrop : Migration {
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Existing configuration rows receive 0, because a NOT NULL column added to a filled table
        // needs a default. The byte is stored as smallint, since PostgreSQL has no one-byte
        // integer type.
        migrationBuilder.AddColumn<byte>(
            name: "MaximumItemOptionLevelDrop",
            schema: "config",
            table: "GameConfiguration",
            type: "smallint",
            nullable: false,
            defaultValue: (byte)0);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Rolling back discards every stored value of this column.
        migrationBuilder.DropColumn(
            name: "MaximumItemOptionLevelDrop",
            schema: "config",
            table: "GameConfiguration");
    }
}

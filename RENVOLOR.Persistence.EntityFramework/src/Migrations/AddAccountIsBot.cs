/*
 * Adds a required boolean IsBot column to the data.Account table in Up and drops it again in Down.
 */
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations;

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

/// <summary>
/// Adds the bot flag to accounts.
/// </summary>
[DbContext(typeof(EntityDataContext))]
[Migration("20260627120000_AddAccountIsBot")]
public partial class AddAccountIsBot : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Existing accounts get false, because PostgreSQL needs a default to add a NOT NULL column
        // to a table that already has rows.
        migrationBuilder.AddColumn<bool>(
            name: "IsBot",
            schema: "data",
            table: "Account",
            type: "boolean",
            nullable: false,
            defaultValue: false);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Dropping the column discards every account's flag, so running Up again puts false on all
        // rows.
        migrationBuilder.DropColumn(
            name: "IsBot",
            schema: "data",
            table: "Account");
    }
}

/*
 * Adds three non-nullable boolean flag columns to the dropgroup table in the persistence schema
 * when applied, and drops the same three on rollback. Up and Down mirror each other, so a column
 * added in one must be dropped in the other for rollback to restore the table's former shape.
 */
#pragma warning disable IDE1006
#pragma warning disable RS0030
#pragma warning disable RS1035
#pragma warning disable CS618
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    /// <inheritdoc />
    public partial class AddExcellentOptionsToDropGroups : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // With a false default, rows already in the table receive false, so adding a
            // non-nullable column does not fail on missing values.
            migrationBuilder.AddColumn<bool>(
                name: "EnableExcOption_Health",
                schema: "persistence",
                table: "dropgroup",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "EnableExcOption_Mana",
                schema: "persistence",
                table: "dropgroup",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            // Same shape as the two columns above, so all three start disabled.
            migrationBuilder.AddColumn<bool>(
                name: "EnableExcOption_ZenDrop",
                schema: "persistence",
                table: "dropgroup",
                type: "boolean",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping discards stored flag values; running Up again brings each column back as
            // false on every row.
            migrationBuilder.DropColumn(
                name: "EnableExcOption_Health",
                schema: "persistence",
                table: "dropgroup");

            migrationBuilder.DropColumn(
                name: "EnableExcOption_Mana",
                schema: "persistence",
                table: "dropgroup");

            migrationBuilder.DropColumn(
                name: "EnableExcOption_ZenDrop",
                schema: "persistence",
                table: "dropgroup");
        }
    }
}

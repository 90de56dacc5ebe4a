/*
 * Schema migration for EntityDataContext: Up adds a nullable MinimumItemLevel column to
 * config.AttributeRequirement, and Down removes it, so the two must stay mirror images.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace RENVOLOR.Persistence.EntityFramework.Migrations;

/// <summary>
/// Adds the MinimumItemLevel column to the AttributeRequirement table.
/// </summary>
[DbContext(typeof(EntityDataContext))]
[Migration("20261014145507_AddAttributeRequirementMinimumItemLevel")]
public partial class AddAttributeRequirementMinimumItemLevel : Migration
{
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Nullable, so existing rows get null and need no default; the byte property is stored in
        // a smallint column.
        migrationBuilder.AddColumn<byte>(
            name: "MinimumItemLevel",
            schema: "config",
            table: "AttributeRequirement",
            type: "smallint",
            nullable: true);
    }

    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Dropping the column discards any stored minimum item levels.
        migrationBuilder.DropColumn(
            name: "MinimumItemLevel",
            schema: "config",
            table: "AttributeRequirement");
    }
}

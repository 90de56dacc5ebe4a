/*
 * Adds three required integer repair-cost columns to config.CastleSiegeConfiguration when applied,
 * and drops the same three on rollback. The attributes bind it to EntityDataContext and order it
 * among the migrations by its timestamped id.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using RENVOLOR.Persistence.EntityFramework;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    [DbContext(typeof(EntityDataContext))]
    [Migration("20260807142316_ConfigureCastleSiegeRepairCosts")]
    /// <inheritdoc />
    public partial class ConfigureCastleSiegeRepairCosts : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is non-nullable, every existing row is filled with the default 5
            // as it is added, and the same holds for the two columns below.
            migrationBuilder.AddColumn<int>(
                name: "GateRepairCostPerHealthPoint",
                schema: "config",
                table: "CastleSiegeConfiguration",
                type: "integer",
                nullable: false,
                defaultValue: 5);

            // Existing rows start at 1000000, far above the defaults of the other two columns.
            migrationBuilder.AddColumn<int>(
                name: "RepairCostPerUpgradeLevel",
                schema: "config",
                table: "CastleSiegeConfiguration",
                type: "integer",
                nullable: false,
                defaultValue: 1000000);

            migrationBuilder.AddColumn<int>(
                name: "StatueRepairCostPerHealthPoint",
                schema: "config",
                table: "CastleSiegeConfiguration",
                type: "integer",
                nullable: false,
                defaultValue: 3);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping discards any stored values, and reapplying Up restores only the defaults,
            // not earlier edits.
            migrationBuilder.DropColumn(
                name: "GateRepairCostPerHealthPoint",
                schema: "config",
                table: "CastleSiegeConfiguration");

            migrationBuilder.DropColumn(
                name: "RepairCostPerUpgradeLevel",
                schema: "config",
                table: "CastleSiegeConfiguration");

            migrationBuilder.DropColumn(
                name: "StatueRepairCostPerHealthPoint",
                schema: "config",
                table: "CastleSiegeConfiguration");
        }
    }
}

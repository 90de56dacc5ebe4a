/*
 * Adds a non-nullable integer ProjectileCount column to config.AreaSkillSettings. The existing
 * default of 1 fills it for every current row, and Down drops it again.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    [DbContext(typeof(EntityDataContext))]
    [Migration("20260103173108_AddProjectileCountToAreaSkillSettings")]
    public partial class AddProjectileCountToAreaSkillSettings : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing skills keep firing a single projectile.
            migrationBuilder.AddColumn<int>(
                name: "ProjectileCount",
                schema: "config",
                table: "AreaSkillSettings",
                type: "integer",
                nullable: false,
                defaultValue: 1);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back discards every projectile count set after the upgrade. Running Up again
            // afterwards resets all rows to 1, not to the counts they had before.
            migrationBuilder.DropColumn(
                name: "ProjectileCount",
                schema: "config",
                table: "AreaSkillSettings");
        }
    }
}

#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    [DbContext(typeof(EntityDataContext))]
    [Migration("20251217154940_AddSkillNumberOfHitsPerAttack")]
    public partial class AddSkillNumberOfHitsPerAttack : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing skills keep hitting once per attack.
            migrationBuilder.AddColumn<short>(
                name: "NumberOfHitsPerAttack",
                schema: "config",
                table: "Skill",
                type: "smallint",
                nullable: false,
                defaultValue: (short)1);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "NumberOfHitsPerAttack",
                schema: "config",
                table: "Skill");
        }
    }
}

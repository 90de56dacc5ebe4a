/*
 * Gives each row of config.IncreasableItemOption a non-nullable Weight column stored as smallint,
 * and drops that column again on rollback.
 */
using RENVOLOR.Persistence.EntityFramework;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
#nullable disable
namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(EntityDataContext))]
    [Migration("20241021134401_AddIncreasableItemOptionWeight")]
    public partial class AddIncreasableItemOptionWeight : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing options get the weight 1, so each keeps an equal chance to be picked.
            migrationBuilder.AddColumn<byte>(
                name: "Weight",
                schema: "config",
                table: "IncreasableItemOption",
                type: "smallint",
                nullable: false,
                defaultValue: (byte)1);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back loses any weights set after the upgrade. Running Up again afterwards
            // resets every existing option to the default weight of 1, not to the values it had
            // before.
            migrationBuilder.DropColumn(
                name: "Weight",
                schema: "config",
                table: "IncreasableItemOption");
        }
    }
}

/*
 * Schema migration that adds a required integer Notifications column to the AccountExternalLink
 * table in the data schema, with Down removing it again so the two steps undo each other.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(EntityDataContext))]
    [Migration("20261018143945_AddAccountNotifications")]
    public partial class AddAccountNotifications : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is not nullable, so the default of 0 gives every existing row a value and
            // lets the column be added to a table that already has data.
            migrationBuilder.AddColumn<int>(
                name: "Notifications",
                schema: "data",
                table: "AccountExternalLink",
                type: "integer",
                nullable: false,
                defaultValue: 0)
            ;
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards its stored values, so running Up again sets every row
            // back to 0.
            migrationBuilder.DropColumn(
                name: "Notifications",
                schema: "data",
                table: "AccountExternalLink")
            ;
        }
    }
}

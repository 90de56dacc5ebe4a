/*
 * Sets up the database for EntityDataContext by creating the config schema, which the
 * SystemConfiguration table mapping uses.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Plugin.Generic.MSCore.DatabaseMigrations.Migrations
{
    /// <inheritdoc />
    public partial class Init : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // EnsureSchema creates the schema only if it does not already exist.
            migrationBuilder.EnsureSchema(
                name: "config");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {

        }
    }
}

/*
 * Adds a non-nullable boolean PvpEnabled column to config.GameServerDefinition, defaulting to true
 * for existing rows, and drops it again on rollback.
 */
using RENVOLOR.Persistence.EntityFramework;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    [DbContext(typeof(EntityDataContext))]
    [Migration("20240902181002_AddPvpOptionToGameServer")]
    public partial class AddPvpOptionToGameServer : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing servers keep allowing player kills, as new ones do.
            migrationBuilder.AddColumn<bool>(
                name: "PvpEnabled",
                schema: "config",
                table: "GameServerDefinition",
                type: "boolean",
                nullable: false,
                defaultValue: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back loses which servers had player kills switched off. Running Up again
            // turns it back on for every server.
            migrationBuilder.DropColumn(
                name: "PvpEnabled",
                schema: "config",
                table: "GameServerDefinition");
        }
    }
}

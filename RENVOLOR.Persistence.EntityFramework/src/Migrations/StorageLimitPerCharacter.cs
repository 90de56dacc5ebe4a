/*
 * Schema migration that adds a required integer StorageLimitPerCharacter column to the
 * config.ItemDefinition table and removes it again on rollback.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    [DbContext(typeof(EntityDataContext))]
    [Migration("20230504172021_StorageLimitPerCharacter")]
    public partial class StorageLimitPerCharacter : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so existing rows get the default of 0 when it is added.
            migrationBuilder.AddColumn<int>("StorageLimitPerCharacter", "ItemDefinition", "integer", schema: "config", nullable: false, defaultValue: 0);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards every stored value, so applying Up again restores only
            // zeros.
            migrationBuilder.DropColumn("StorageLimitPerCharacter", "ItemDefinition", "config");
        }
    }
}

/*
 * Adds an optional MaximumValue column of PostgreSQL type real to config.AttributeDefinition, and
 * drops it on rollback.
 */
using RENVOLOR.Persistence.EntityFramework;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    [DbContext(typeof(EntityDataContext))]
    [Migration("20241018200704_AddAttributeMaximum")]
    public partial class AddAttributeMaximum : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so no default is given and existing attribute definitions
            // get null, while rows that hold a number keep it.
            migrationBuilder.AddColumn<float?>(
                name: "MaximumValue",
                schema: "config",
                table: "AttributeDefinition",
                type: "real",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Removing the column loses every stored maximum, and reapplying Up restores null on
            // all rows.
            migrationBuilder.DropColumn(
                name: "MaximumValue",
                schema: "config",
                table: "AttributeDefinition");
        }
    }
}

/*
 * Adds a nullable uuid Serial column to the data.Item table with a non-unique index on it, and
 * Down reverses this in the opposite order.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using RENVOLOR.Persistence.EntityFramework;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(EntityDataContext))]
    [Migration("20261120005632_AddItemSerial")]
    public partial class AddItemSerial : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rows need no value and are left as null.
            migrationBuilder.AddColumn<Guid>(
                name: "Serial",
                schema: "data",
                table: "Item",
                type: "uuid",
                nullable: true);

            // Not unique, so several items may share a serial and any number may stay null.
            migrationBuilder.CreateIndex(
                name: "IX_Item_Serial",
                schema: "data",
                table: "Item",
                column: "Serial",
                unique: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The index is dropped before the column because it depends on that column.
            migrationBuilder.DropIndex(
                name: "IX_Item_Serial",
                schema: "data",
                table: "Item");

            // Rolling back discards any serial values stored since Up ran.
            migrationBuilder.DropColumn(
                name: "Serial",
                schema: "data",
                table: "Item");
        }
    }
}

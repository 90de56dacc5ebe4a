/*
 * Adds two nullable store-price columns to data.Item: an integer coin type and a uuid that
 * references config.ItemDefinition, plus an index and a foreign key on that uuid. Up creates the
 * columns before the index and key that depend on them. Down undoes the steps in reverse order, so
 * the key and index are gone before their column is dropped.
 */
#nullable disable

using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    [DbContext(typeof(EntityDataContext))]
    [Migration("20261014104431_AddItemStorePriceCurrency")]
    /// <inheritdoc />
    public partial class AddItemStorePriceCurrency : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is nullable, existing Item rows get null and no default value is
            // needed.
            migrationBuilder.AddColumn<int>(
                name: "StorePriceCoinType",
                schema: "data",
                table: "Item",
                type: "integer",
                nullable: true);

            migrationBuilder.AddColumn<Guid>(
                name: "StorePriceItemDefinitionId",
                schema: "data",
                table: "Item",
                type: "uuid",
                nullable: true);

            // PostgreSQL does not index foreign-key columns on its own, so this index supports
            // lookups and checks against the referenced definition.
            migrationBuilder.CreateIndex(
                name: "IX_Item_StorePriceItemDefinitionId",
                schema: "data",
                table: "Item",
                column: "StorePriceItemDefinitionId");

            // No onDelete is given, so an ItemDefinition cannot be deleted while an Item still
            // references it.
            migrationBuilder.AddForeignKey(
                name: "FK_Item_ItemDefinition_StorePriceItemDefinitionId",
                schema: "data",
                table: "Item",
                column: "StorePriceItemDefinitionId",
                principalSchema: "config",
                principalTable: "ItemDefinition",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign key must be dropped first, because it depends on the index and column
            // removed below.
            migrationBuilder.DropForeignKey(
                name: "FK_Item_ItemDefinition_StorePriceItemDefinitionId",
                schema: "data",
                table: "Item");

            migrationBuilder.DropIndex(
                name: "IX_Item_StorePriceItemDefinitionId",
                schema: "data",
                table: "Item");

            // No index or key depends on this column, so it can be dropped at any point in Down.
            migrationBuilder.DropColumn(
                name: "StorePriceCoinType",
                schema: "data",
                table: "Item");

            migrationBuilder.DropColumn(
                name: "StorePriceItemDefinitionId",
                schema: "data",
                table: "Item");
        }
    }
}

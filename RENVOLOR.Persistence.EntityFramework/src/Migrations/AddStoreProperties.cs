/*
 * Adds the data columns a character's personal store needs: two on data.Character, namely whether
 * the store is open and its name, and a price on data.Item. Down drops the same three columns in
 * reverse order.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    [DbContext(typeof(EntityDataContext))]
    [Migration("20250302164032_AddStoreProperties")]
    public partial class AddStoreProperties : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every existing character starts with a closed store, so no store appears open after
            // the upgrade.
            migrationBuilder.AddColumn<bool>(
                name: "IsStoreOpened",
                schema: "data",
                table: "Character",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            // Nullable with no default, so existing characters have no store name until one is
            // set.
            migrationBuilder.AddColumn<string>(
                name: "StoreName",
                schema: "data",
                table: "Character",
                type: "text",
                nullable: true);

            // Nullable integer, so items that are not offered for sale keep NULL rather than a
            // price of 0.
            migrationBuilder.AddColumn<int?>(
                name: "StorePrice",
                schema: "data",
                table: "Item",
                type: "integer",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Discards every stored item price.
            migrationBuilder.DropColumn(
                name: "StorePrice",
                schema: "data",
                table: "Item");

            // Discards every stored store name.
            migrationBuilder.DropColumn(
                name: "StoreName",
                schema: "data",
                table: "Character");

            // Discards whether each character's store was open.
            migrationBuilder.DropColumn(
                name: "IsStoreOpened",
                schema: "data",
                table: "Character");
        }
    }
}

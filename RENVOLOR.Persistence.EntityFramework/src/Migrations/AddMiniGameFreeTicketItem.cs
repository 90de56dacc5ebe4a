/*
 * Adds an optional link from each config.MiniGameDefinition row to a config.ItemDefinition row,
 * and removes it again. Up creates the nullable uuid column, indexes it and then adds the foreign
 * key. Down undoes these steps in reverse order, so the constraint is gone before its column is
 * dropped.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using RENVOLOR.Persistence.EntityFramework;

namespace RENVOLOR.Persistence.EntityFramework.Migrations;

[DbContext(typeof(EntityDataContext))]
[Migration("20261103010412_AddMiniGameFreeTicketItem")]
public partial class AddMiniGameFreeTicketItem : Migration
{
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Being nullable lets existing mini-game rows take null here, so no default value is
        // needed when the column is added.
        migrationBuilder.AddColumn<Guid>(
            name: "FreeTicketItemId",
            table: "MiniGameDefinition",
            schema: "config",
            type: "uuid",
            nullable: true);

        migrationBuilder.CreateIndex(
            name: "IX_MiniGameDefinition_FreeTicketItemId",
            table: "MiniGameDefinition",
            schema: "config",
            column: "FreeTicketItemId");

        // With NoAction, the database rejects deleting an item definition while any mini game
        // still references it, instead of cascading or nulling.
        migrationBuilder.AddForeignKey(
            name: "FK_MiniGameDefinition_ItemDefinition_FreeTicketItemId",
            table: "MiniGameDefinition",
            schema: "config",
            column: "FreeTicketItemId",
            principalTable: "ItemDefinition",
            principalSchema: "config",
            principalColumn: "Id",
            onDelete: ReferentialAction.NoAction);
    }

    protected override void Down(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.DropForeignKey(
            name: "FK_MiniGameDefinition_ItemDefinition_FreeTicketItemId",
            table: "MiniGameDefinition",
            schema: "config");

        migrationBuilder.DropIndex(
            name: "IX_MiniGameDefinition_FreeTicketItemId",
            table: "MiniGameDefinition",
            schema: "config");

        migrationBuilder.DropColumn(
            name: "FreeTicketItemId",
            table: "MiniGameDefinition",
            schema: "config");
    }
}

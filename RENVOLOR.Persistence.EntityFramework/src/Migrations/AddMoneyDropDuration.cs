/*
 * Adds a non-nullable MoneyDropDuration column to config.GameConfiguration when applied, and
 * removes it again when rolled back.
 */
#nullable disable

using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace RENVOLOR.Persistence.EntityFramework.Migrations;

[DbContext(typeof(EntityDataContext))]
[Migration("20261120120000_AddMoneyDropDuration")]
public partial class AddMoneyDropDuration : Migration
{
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Reverses Up, so any stored durations are lost.
        migrationBuilder.DropColumn("MoneyDropDuration", "GameConfiguration", "config");
    }

    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Existing rows get the 15-second default, since the column is created non-nullable.
        migrationBuilder.AddColumn<TimeSpan>("MoneyDropDuration", "GameConfiguration", "interval", null, null, false, "config", false, new TimeSpan(0, 0, 0, 15, 0));
    }
}

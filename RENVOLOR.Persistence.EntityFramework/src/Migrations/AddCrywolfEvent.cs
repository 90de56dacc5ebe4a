#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    public partial class AddCrywolfEvent : Migration
    {
        /// <inheritdoc />
        /// <remarks>A database whose schema was created from the model has this already, so it is only added where it is missing.</remarks>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql("""CREATE TABLE IF NOT EXISTS data."CrywolfData" ("Id" uuid NOT NULL, "IsOccupied" boolean NOT NULL, "IsWarRunning" boolean NOT NULL, "LastBattleEnd" timestamp with time zone, "WarStart" timestamp with time zone, CONSTRAINT "PK_CrywolfData" PRIMARY KEY ("Id"));""");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql("""DROP TABLE IF EXISTS data."CrywolfData";""");
        }
    }
}

/*
 * Adds a required language code column of at most three characters to the Account table in the
 * data schema, and Down removes it again.
 */
namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Migrations;

    [Microsoft.EntityFrameworkCore.Infrastructure.DbContextAttribute(typeof(EntityDataContext))]
    [Microsoft.EntityFrameworkCore.Migrations.MigrationAttribute("20251019192544_AddAccountLanguage")]
    public partial class AddAccountLanguage : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is not nullable, so rows already in the table need a value; the default
            // gives each of them "en".
            migrationBuilder.AddColumn<string>(
                name: "LanguageIsoCode",
                schema: "data",
                table: "Account",
                type: "character varying(3)",
                maxLength: 3,
                nullable: false,
                defaultValue: "en");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards every stored language code, and running Up again sets
            // every existing row back to "en".
            migrationBuilder.DropColumn(
                name: "LanguageIsoCode",
                schema: "data",
                table: "Account");
        }
    }
}

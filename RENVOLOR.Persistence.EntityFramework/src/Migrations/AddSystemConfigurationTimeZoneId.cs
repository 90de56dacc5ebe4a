using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    public partial class AddSystemConfigurationTimeZoneId : Migration
    {
        /// <inheritdoc />
        /// <remarks>A database whose schema was created from the model has this already, so it is only added where it is missing.</remarks>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql("""ALTER TABLE config."SystemConfiguration" ADD COLUMN IF NOT EXISTS "TimeZoneId" text;""");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql("""ALTER TABLE config."SystemConfiguration" DROP COLUMN IF EXISTS "TimeZoneId";""");
        }
    }
}

using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    /// <summary>
    /// Adds the helper configuration of a character.
    /// </summary>
    public partial class MuHelper
    {
        /// <inheritdoc />
        /// <remarks>A database whose schema was created from the model has this already, so it is only added where it is missing.</remarks>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql("""ALTER TABLE data."Character" ADD COLUMN IF NOT EXISTS "MuHelperConfiguration" bytea;""");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql("""ALTER TABLE data."Character" DROP COLUMN IF EXISTS "MuHelperConfiguration";""");
        }
    }
}

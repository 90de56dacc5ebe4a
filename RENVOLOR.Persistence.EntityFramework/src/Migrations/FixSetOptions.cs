using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations;

/// <summary>
/// Lets several item set groups share one option definition: the index on the set group's
/// options key is an ordinary (non-unique) one, as the model has it.
/// </summary>
public partial class FixSetOptions
{
    /// <inheritdoc />
    /// <remarks>A database whose schema was created from the model has the non-unique index already; it is made again the same.</remarks>
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.Sql("""DROP INDEX IF EXISTS config."IX_ItemSetGroup_OptionsId";""");
        migrationBuilder.Sql("""CREATE INDEX "IX_ItemSetGroup_OptionsId" ON config."ItemSetGroup" ("OptionsId");""");
    }
}

using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations;

/// <summary>
/// Removes the consume handler of the item definitions: what consuming an item does is its
/// consume effect and the item consumption plug-ins, the model holds no handler any more.
/// </summary>
public partial class RemoveConsumeHandler
{
    /// <inheritdoc />
    /// <remarks>A database whose schema was created from the model has no such column, so it is only dropped where it is still there.</remarks>
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.Sql("""ALTER TABLE config."ItemDefinition" DROP COLUMN IF EXISTS "ConsumeHandler";""");
    }
}

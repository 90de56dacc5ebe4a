using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    /// <summary>
    /// GameVersion lists the versions 0.29 to 1.00 before Season 1 now, as they came out: the stored
    /// Season values (1 to 12) move behind the versions, the versions (13 to 34) move to the front.
    /// </summary>
    [DbContext(typeof(EntityDataContext))]
    [Migration("20261219000001_OrderGameVersionsByRelease")]
    public partial class OrderGameVersionsByRelease : Migration
    {
        private static readonly string[] Tables = ["CharacterClass", "GameMapDefinition", "ItemDefinition", "MiniGameDefinition", "MonsterDefinition"];

        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            foreach (var table in Tables)
            {
                migrationBuilder.Sql($"""UPDATE config."{table}" SET "IntroducedIn" = CASE WHEN "IntroducedIn" BETWEEN 1 AND 12 THEN "IntroducedIn" + 22 WHEN "IntroducedIn" BETWEEN 13 AND 34 THEN "IntroducedIn" - 12 ELSE "IntroducedIn" END;""");
            }
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            foreach (var table in Tables)
            {
                migrationBuilder.Sql($"""UPDATE config."{table}" SET "IntroducedIn" = CASE WHEN "IntroducedIn" BETWEEN 23 AND 34 THEN "IntroducedIn" - 22 WHEN "IntroducedIn" BETWEEN 1 AND 22 THEN "IntroducedIn" + 12 ELSE "IntroducedIn" END;""");
            }
        }
    }
}

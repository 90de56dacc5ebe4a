/*
 * Adds item stat profiles to the config schema. It adds two drop level bonus columns to
 * GameConfiguration, three columns to ItemDefinition, and three new tables: ItemStatProfile and
 * its two child tables, ItemRequirementFormula and ItemStatTerms. Up creates the profile table
 * before the child tables because their foreign keys name it. It then indexes each foreign key
 * column and only at the end links ItemDefinition.StatProfileId to the profile table. Down undoes
 * this in reverse: it drops that link, then the child tables, then the profile table, and then the
 * added columns. Every new foreign key column is nullable, so existing rows need no value for it.
 */
using RENVOLOR.Persistence.EntityFramework;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    /// <inheritdoc />
    public partial class AddItemStatProfiles : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing configurations get 0 for both drop level bonuses. A NOT NULL column added
            // to a table that already has rows needs such a default.
            migrationBuilder.AddColumn<short>(
                name: "AncientDropLevelBonus",
                schema: "config",
                table: "GameConfiguration",
                type: "smallint",
                nullable: false,
                defaultValue: (short)0);

            // Same default and type as AncientDropLevelBonus, so existing configurations start
            // with no bonus for either kind of drop.
            migrationBuilder.AddColumn<short>(
                name: "ExcellentDropLevelBonus",
                schema: "config",
                table: "GameConfiguration",
                type: "smallint",
                nullable: false,
                defaultValue: (short)0);

            // Every existing item definition starts with an ExcellentBonus of 0.
            migrationBuilder.AddColumn<short>(
                name: "ExcellentBonus",
                schema: "config",
                table: "ItemDefinition",
                type: "smallint",
                nullable: false,
                defaultValue: (short)0);

            // ExcellentRaisesLevel starts as false for every existing item definition.
            migrationBuilder.AddColumn<bool>(
                name: "ExcellentRaisesLevel",
                schema: "config",
                table: "ItemDefinition",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            // Nullable with no default, so existing item definitions have no stat profile until
            // one is assigned. Its foreign key is added only at the end of Up, once
            // ItemStatProfile exists.
            migrationBuilder.AddColumn<Guid>(
                name: "StatProfileId",
                schema: "config",
                table: "ItemDefinition",
                type: "uuid",
                nullable: true);

            // Must be created before ItemRequirementFormula and ItemStatTerms, whose foreign keys
            // reference it. GameConfigurationId is nullable, so a profile row may belong to no
            // configuration.
            migrationBuilder.CreateTable(
                name: "ItemStatProfile",
                schema: "config",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uuid", nullable: false),
                    GameConfigurationId = table.Column<Guid>(type: "uuid", nullable: true),
                    ExcellentLevelAdd = table.Column<int>(type: "integer", nullable: true),
                    LevelPerItemLevel = table.Column<int>(type: "integer", nullable: true),
                    Name = table.Column<string>(type: "text", nullable: false),
                    StrengthPerOptionLevel = table.Column<int>(type: "integer", nullable: true),
                },
                constraints: table =>
                {
                    // Id has no database default, so every insert must supply the Guid itself.
                    table.PrimaryKey("PK_ItemStatProfile", x => x.Id);
                    // No delete action is given, so the default NO ACTION rule applies. A
                    // configuration that still has profiles cannot be deleted without first
                    // removing or detaching them.
                    table.ForeignKey(
                        name: "FK_ItemStatProfile_GameConfiguration_GameConfigurationId",
                        column: x => x.GameConfigurationId,
                        principalSchema: "config",
                        principalTable: "GameConfiguration",
                        principalColumn: "Id");
                });

            // Each formula optionally names an attribute and a profile. Its numeric and flag
            // columns are NOT NULL with no column default, so every insert has to set them.
            migrationBuilder.CreateTable(
                name: "ItemRequirementFormula",
                schema: "config",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uuid", nullable: false),
                    AttributeId = table.Column<Guid>(type: "uuid", nullable: true),
                    ItemStatProfileId = table.Column<Guid>(type: "uuid", nullable: true),
                    Add = table.Column<int>(type: "integer", nullable: false),
                    KeepBase = table.Column<bool>(type: "boolean", nullable: false),
                    LevelRequirementBasis = table.Column<bool>(type: "boolean", nullable: false),
                    LevelWeight = table.Column<int>(type: "integer", nullable: false),
                    Percent = table.Column<int>(type: "integer", nullable: false),
                },
                constraints: table =>
                {
                    // Like the profile table, the key has no database default and is supplied on
                    // insert.
                    table.PrimaryKey("PK_ItemRequirementFormula", x => x.Id);
                    // AttributeDefinition must already exist when this migration runs, since the
                    // key references it.
                    table.ForeignKey(
                        name: "FK_ItemRequirementFormula_AttributeDefinition_AttributeId",
                        column: x => x.AttributeId,
                        principalSchema: "config",
                        principalTable: "AttributeDefinition",
                        principalColumn: "Id");
                    // Links the formula to its owning profile. ItemStatProfile was created above,
                    // which this key depends on.
                    table.ForeignKey(
                        name: "FK_ItemRequirementFormula_ItemStatProfile_ItemStatProfileId",
                        column: x => x.ItemStatProfileId,
                        principalSchema: "config",
                        principalTable: "ItemStatProfile",
                        principalColumn: "Id");
                });

            // Holds per-attribute terms of a profile. PerLevelAfterHalving is its only nullable
            // number, and every other numeric or flag column must be set on insert.
            migrationBuilder.CreateTable(
                name: "ItemStatTerms",
                schema: "config",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uuid", nullable: false),
                    AttributeId = table.Column<Guid>(type: "uuid", nullable: true),
                    TableId = table.Column<Guid>(type: "uuid", nullable: true),
                    ItemStatProfileId = table.Column<Guid>(type: "uuid", nullable: true),
                    AncientAdd = table.Column<int>(type: "integer", nullable: false),
                    AncientAfterLevelBonus = table.Column<bool>(type: "boolean", nullable: false),
                    AncientDropLevelDivisor = table.Column<int>(type: "integer", nullable: false),
                    AncientState = table.Column<int>(type: "integer", nullable: false),
                    AncientTimes = table.Column<int>(type: "integer", nullable: false),
                    ExcellentAdd = table.Column<int>(type: "integer", nullable: false),
                    ExcellentDropLevelDivisor = table.Column<int>(type: "integer", nullable: false),
                    ExcellentState = table.Column<int>(type: "integer", nullable: false),
                    ExcellentTimes = table.Column<int>(type: "integer", nullable: false),
                    PerLevelAfterHalving = table.Column<int>(type: "integer", nullable: true),
                    TableState = table.Column<int>(type: "integer", nullable: false),
                },
                constraints: table =>
                {
                    // The key has no database default and is supplied on insert.
                    table.PrimaryKey("PK_ItemStatTerms", x => x.Id);
                    // References AttributeDefinition, which must already exist.
                    table.ForeignKey(
                        name: "FK_ItemStatTerms_AttributeDefinition_AttributeId",
                        column: x => x.AttributeId,
                        principalSchema: "config",
                        principalTable: "AttributeDefinition",
                        principalColumn: "Id");
                    // TableId points at ItemLevelBonusTable, so that table must already exist when
                    // this runs. A term with a NULL TableId refers to no table.
                    table.ForeignKey(
                        name: "FK_ItemStatTerms_ItemLevelBonusTable_TableId",
                        column: x => x.TableId,
                        principalSchema: "config",
                        principalTable: "ItemLevelBonusTable",
                        principalColumn: "Id");
                    // Ties the term to its profile, the third key in this table with no delete
                    // action given.
                    table.ForeignKey(
                        name: "FK_ItemStatTerms_ItemStatProfile_ItemStatProfileId",
                        column: x => x.ItemStatProfileId,
                        principalSchema: "config",
                        principalTable: "ItemStatProfile",
                        principalColumn: "Id");
                });

            // Each foreign key column gets its own index here, seven in all, so finding a
            // profile's items, formulas and terms, or joining to attributes, avoids full table
            // scans.
            migrationBuilder.CreateIndex(
                name: "IX_ItemDefinition_StatProfileId",
                schema: "config",
                table: "ItemDefinition",
                column: "StatProfileId");

            // Index on the formula's attribute key.
            migrationBuilder.CreateIndex(
                name: "IX_ItemRequirementFormula_AttributeId",
                schema: "config",
                table: "ItemRequirementFormula",
                column: "AttributeId");

            // Index used when loading all formulas of one profile.
            migrationBuilder.CreateIndex(
                name: "IX_ItemRequirementFormula_ItemStatProfileId",
                schema: "config",
                table: "ItemRequirementFormula",
                column: "ItemStatProfileId");

            // Index used when loading all profiles of one configuration.
            migrationBuilder.CreateIndex(
                name: "IX_ItemStatProfile_GameConfigurationId",
                schema: "config",
                table: "ItemStatProfile",
                column: "GameConfigurationId");

            // Index on the attribute key of ItemStatTerms.
            migrationBuilder.CreateIndex(
                name: "IX_ItemStatTerms_AttributeId",
                schema: "config",
                table: "ItemStatTerms",
                column: "AttributeId");

            // Index used when loading all terms of one profile.
            migrationBuilder.CreateIndex(
                name: "IX_ItemStatTerms_ItemStatProfileId",
                schema: "config",
                table: "ItemStatTerms",
                column: "ItemStatProfileId");

            // Index on the level bonus table key.
            migrationBuilder.CreateIndex(
                name: "IX_ItemStatTerms_TableId",
                schema: "config",
                table: "ItemStatTerms",
                column: "TableId");

            // Added last because it needs both ItemStatProfile and the StatProfileId column to
            // exist. Like the other keys it has no delete action, so a profile still used by an
            // item definition cannot be deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_ItemDefinition_ItemStatProfile_StatProfileId",
                schema: "config",
                table: "ItemDefinition",
                column: "StatProfileId",
                principalSchema: "config",
                principalTable: "ItemStatProfile",
                principalColumn: "Id");
        }


        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign key goes first. ItemDefinition still points at ItemStatProfile, and
            // PostgreSQL will not drop a table that another table's key references.
            migrationBuilder.DropForeignKey(
                name: "FK_ItemDefinition_ItemStatProfile_StatProfileId",
                schema: "config",
                table: "ItemDefinition");

            // The two child tables go before ItemStatProfile because their foreign keys reference
            // it. Dropping them discards all formulas and terms.
            migrationBuilder.DropTable(
                name: "ItemRequirementFormula",
                schema: "config");

            // Also removes this table's three foreign keys and indexes along with it.
            migrationBuilder.DropTable(
                name: "ItemStatTerms",
                schema: "config");

            // Can be dropped now, since no remaining table references it.
            migrationBuilder.DropTable(
                name: "ItemStatProfile",
                schema: "config");

            // This index covers StatProfileId, so it is removed before that column is dropped.
            migrationBuilder.DropIndex(
                name: "IX_ItemDefinition_StatProfileId",
                schema: "config",
                table: "ItemDefinition");

            // Dropping a column discards every value stored in it, so this rollback loses data for
            // existing items and configurations.
            migrationBuilder.DropColumn(
                name: "ExcellentBonus",
                schema: "config",
                table: "ItemDefinition");

            // Discards each item's stored ExcellentRaisesLevel flag.
            migrationBuilder.DropColumn(
                name: "ExcellentRaisesLevel",
                schema: "config",
                table: "ItemDefinition");

            // Its foreign key was removed at the start of Down and its index just above, so the
            // column is now free to go.
            migrationBuilder.DropColumn(
                name: "StatProfileId",
                schema: "config",
                table: "ItemDefinition");

            // The GameConfiguration columns come last, since none of this migration's keys or
            // indexes depend on them.
            migrationBuilder.DropColumn(
                name: "AncientDropLevelBonus",
                schema: "config",
                table: "GameConfiguration");

            // Discards the stored excellent drop level bonus of each configuration.
            migrationBuilder.DropColumn(
                name: "ExcellentDropLevelBonus",
                schema: "config",
                table: "GameConfiguration");
        }
    }
}

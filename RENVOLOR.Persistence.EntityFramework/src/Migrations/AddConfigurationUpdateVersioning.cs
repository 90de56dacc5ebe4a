/*
 * Brings config.ConfigurationUpdate up to the versioned shape with raw SQL, creating the table if
 * absent and then adding each missing column. The IF NOT EXISTS guards let the same Up run on an
 * empty schema and on one already built from the model.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    public partial class AddConfigurationUpdateVersioning : Migration
    {
        /// <inheritdoc />
        /// <remarks>A database whose schema was created from the model has this already, so it is only added where it is missing.</remarks>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Creating the table first is needed, because the column statement after it fails on a
            // table that does not exist.
            migrationBuilder.Sql("""CREATE TABLE IF NOT EXISTS config."ConfigurationUpdate" ("Id" uuid NOT NULL, "Name" text NOT NULL, "Description" text NOT NULL, CONSTRAINT "PK_ConfigurationUpdate" PRIMARY KEY ("Id"));""");
            // Key and Version are NOT NULL with defaults, so existing rows are filled, while the
            // three timestamp columns are nullable and start as null.
            migrationBuilder.Sql("""ALTER TABLE config."ConfigurationUpdate" ADD COLUMN IF NOT EXISTS "Key" uuid NOT NULL DEFAULT '00000000-0000-0000-0000-000000000000', ADD COLUMN IF NOT EXISTS "Version" integer NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS "CreatedAt" timestamp with time zone, ADD COLUMN IF NOT EXISTS "UpdatedAt" timestamp with time zone, ADD COLUMN IF NOT EXISTS "InstalledAt" timestamp with time zone;""");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // IF EXISTS lets this run without error on a table where any of these columns is
            // already gone.
            migrationBuilder.Sql("""ALTER TABLE config."ConfigurationUpdate" DROP COLUMN IF EXISTS "Key", DROP COLUMN IF EXISTS "Version", DROP COLUMN IF EXISTS "CreatedAt", DROP COLUMN IF EXISTS "UpdatedAt";""");
        }
    }
}

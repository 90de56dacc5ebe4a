using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    public partial class AddConstValueAttributeAggregateType : Migration
    {
        /// <summary>
        /// EF Core creates each migration through a public parameterless constructor.
        /// </summary>
        public AddConstValueAttributeAggregateType()
        {
        }

        /// <inheritdoc />
        /// <remarks>A database whose schema was created from the model has this already, so it is only added where it is missing.</remarks>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql("""ALTER TABLE config."ConstValueAttribute" ADD COLUMN IF NOT EXISTS "AggregateType" integer NOT NULL DEFAULT 0;""");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql("""ALTER TABLE config."ConstValueAttribute" DROP COLUMN IF EXISTS "AggregateType";""");
        }
    }
}

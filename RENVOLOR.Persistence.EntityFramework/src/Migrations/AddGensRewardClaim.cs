/*
 * Adds a nullable claim-time column to the GensMember table in the data schema, and removes it
 * again on rollback.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(EntityDataContext))]
    [Migration("20261001053747_AddGensRewardClaim")]
    public partial class AddGensRewardClaim : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The positional arguments make the column a nullable PostgreSQL timestamp with time
            // zone, so existing rows get null and need no default value.
            migrationBuilder.AddColumn<DateTime>("RewardClaimedAt", "GensMember", "timestamp with time zone", null, null, false, "data", true, null, null, null, null, null, null, null, null, null);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back deletes the column along with any claim times stored in it.
            migrationBuilder.DropColumn("RewardClaimedAt", "GensMember", "data");
        }
    }
}

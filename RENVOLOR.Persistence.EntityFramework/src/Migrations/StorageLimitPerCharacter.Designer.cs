using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    /// <inheritdoc />
    public partial class StorageLimitPerCharacter : Migration
    {
    }
}

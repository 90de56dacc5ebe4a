using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    public partial class AddAccountLanguage : Migration
    {
    }
}

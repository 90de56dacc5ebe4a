using RENVOLOR.DataModel;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    public partial class AddAccountNotifications:Migration
    {
        public AddAccountNotifications() : base()
        {
        }
    }
}

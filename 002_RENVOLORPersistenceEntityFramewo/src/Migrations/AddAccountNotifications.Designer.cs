using RENVOLOR.DataModel;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    [DbContext(typeof(EntityDataContext))]
    [Migration("20261018143945_AddAccountNotifications")]
    public partial class AddAccountNotifications:Migration
    {
        public AddAccountNotifications() : base()
        {
        }
    }
}

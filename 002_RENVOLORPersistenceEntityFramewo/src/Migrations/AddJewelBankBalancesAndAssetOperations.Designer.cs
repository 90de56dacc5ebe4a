using System.Text.Json;
using RENVOLOR.Persistence.EntityFramework;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    [DbContext(typeof(EntityDataContext))]
    [Migration("20261126132627_AddJewelBankBalancesAndAssetOperations")]
    public partial class AddJewelBankBalancesAndAssetOperations : Migration
    {
    }
}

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
    }
}

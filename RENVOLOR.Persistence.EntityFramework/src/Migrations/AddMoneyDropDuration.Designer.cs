using Microsoft.EntityFrameworkCore.Migrations;

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    public partial class AddMoneyDropDuration : Migration
    {
        /// <summary>
        /// EF Core's migration runner needs a parameterless constructor to instantiate this
        /// migration.
        /// </summary>
        public AddMoneyDropDuration()
        {
        }
    }
}

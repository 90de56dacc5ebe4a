using RENVOLOR.Persistence.EntityFramework;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
#nullable disable
namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(EntityDataContext))]
    [Migration("20241021134401_AddIncreasableItemOptionWeight")]
    public partial class AddIncreasableItemOptionWeight : Migration
    {
    }
}

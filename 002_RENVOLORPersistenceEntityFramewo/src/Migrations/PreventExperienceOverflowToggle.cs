using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(EntityDataContext))]
    [Migration("20251117222914_PreventExperienceOverflowToggle")]
    public partial class PreventExperienceOverflowToggle : Migration
    {
    }
}

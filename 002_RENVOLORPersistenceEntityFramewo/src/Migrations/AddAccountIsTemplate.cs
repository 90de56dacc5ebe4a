using RENVOLOR.Persistence.EntityFramework;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(EntityDataContext))]
    [Migration("20250114201231_AddAccountIsTemplate")]
    public partial class AddAccountIsTemplate : Migration { }
}

#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    public partial class AddCrywolfEvent : Migration { }
}

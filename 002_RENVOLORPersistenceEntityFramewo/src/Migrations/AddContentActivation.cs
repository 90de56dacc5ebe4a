#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    public partial class AddContentActivation : Migration
    {
    }
}

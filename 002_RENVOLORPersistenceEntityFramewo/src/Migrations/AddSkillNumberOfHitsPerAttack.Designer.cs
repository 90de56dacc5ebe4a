#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace RENVOLOR.Persistence.EntityFramework.Migrations
{
    [DbContext(typeof(EntityDataContext))]
    [Migration("20251217154940_AddSkillNumberOfHitsPerAttack")]
    public partial class AddSkillNumberOfHitsPerAttack : Migration
    {
    }
}

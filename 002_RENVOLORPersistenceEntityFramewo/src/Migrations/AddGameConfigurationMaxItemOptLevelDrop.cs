using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations;

/// <inheritdoc />
[DbContext(typeof(EntityDataContext))]
[Migration("20241003093659_AddGameConfigurationMaxItemOptLevelDrop")]
public partial class AddGameConfigurationMaxItemOptLevelDrop : Migration {
}

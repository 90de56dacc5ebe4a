using RENVOLOR.Persistence.EntityFramework;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace RENVOLOR.Persistence.EntityFramework.Migrations;

[DbContext(typeof(EntityDataContext))]
[Migration("20240714154210_FixSetOptions")]
public partial class FixSetOptions : Migration
{
    /// <summary>
    /// EF Core instantiates migrations through reflection, so this public parameterless constructor
    /// must remain available.
    /// </summary>
    public FixSetOptions()
    {

    }
}

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace RENVOLOR.Persistence.EntityFramework.Migrations;

/// <inheritdoc />
[DbContext(typeof(EntityDataContext))]
[Migration("20221128203249_RemoveConsumeHandler")]
public partial class RemoveConsumeHandler : Migration
{}

#pragma warning disable CA1814
namespace RENVOLOR.Persistence.EntityFramework.Migrations {
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Migrations;

    /// <inheritdoc />
    public partial class AddItemStorePriceCurrency : Migration {
        /// <inheritdoc />
        public AddItemStorePriceCurrency()
            : base() {
        }
    }
}
#pragma warning restore CA1814

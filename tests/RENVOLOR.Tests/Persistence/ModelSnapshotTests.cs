using Microsoft.EntityFrameworkCore;
using RENVOLOR.Persistence.EntityFramework;

namespace RENVOLOR.Tests.Persistence;

public class ModelSnapshotTests
{
    [Fact]
    public void ModelSnapshotDescribesTheModelOfTheEntityDataContext()
    {
        // The snapshot is compared with the model only; no server is reached.
        var options = new DbContextOptionsBuilder<EntityDataContext>().UseNpgsql("Host=127.0.0.1;Database=unused").Options;
        using var context = new EntityDataContext(options);

        Assert.False(context.Database.HasPendingModelChanges());
    }
}

/*
 * Checks that ConfigurationReadOperations.Describe builds a type's schema from metadata alone,
 * with readable captions split from type and field names and a patchable flag.
 */
using RENVOLOR.Web.AdminPanel.Operations;

namespace RENVOLOR.Tests.AdminPanel;

public class ConfigurationReadOperationsTests
{
    [Fact]
    public void TheSchemaCarriesReadableCaptionsOfTheTypeAndItsFields()
    {
        // All three dependencies are null, so Describe has to answer without using them.
        var result = new ConfigurationReadOperations(null!, null!, null!).Describe("ItemDefinition");

        Assert.Equal("Item Definition", result["caption"]!.GetValue<string>());
        var field = result["fields"]!.AsArray().Single(f => f!["name"]!.GetValue<string>() == "MaximumItemLevel")!;
        Assert.Equal("Maximum Item Level", field["caption"]!.GetValue<string>());
        Assert.True(field["patchable"]!.GetValue<bool>());
    }
}

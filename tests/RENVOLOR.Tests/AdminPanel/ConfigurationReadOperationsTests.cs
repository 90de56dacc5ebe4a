/*
 * Checks ConfigurationReadOperations without a server. Describe builds a schema with spaced
 * captions derived from the type and property names, and QueryAsync filters the item definitions
 * of an in-memory configuration that is reached through a dispatch proxy.
 */
using System.Reflection;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.Operations;
using BasicModel = RENVOLOR.Persistence.BasicModel;

namespace RENVOLOR.Tests.AdminPanel;

public class ConfigurationReadOperationsTests
{
    [Fact]
    public void TheSchemaCarriesReadableCaptionsOfTheTypeAndItsFields()
    {
        // Describe does not touch the constructor's three services in this test, so all three are
        // passed as null.
        var result = new ConfigurationReadOperations(null!, null!, null!).Describe("ItemDefinition");

        Assert.Equal("Item Definition", result["caption"]!.GetValue<string>());
        var field = result["fields"]!.AsArray().Single(f => f!["name"]!.GetValue<string>() == "MaximumItemLevel")!;
        Assert.Equal("Maximum Item Level", field["caption"]!.GetValue<string>());
        Assert.True(field["patchable"]!.GetValue<bool>());
    }

    [Fact]
    public async Task AQueryComparesALocalizedNameAndANumberWithTheGivenText()
    {
        var configuration = new BasicModel.GameConfiguration();
        configuration.Items.Add(new BasicModel.ItemDefinition { Id = Guid.NewGuid(), Name = "Test Blade", Group = 0, Number = 1 });
        configuration.Items.Add(new BasicModel.ItemDefinition { Id = Guid.NewGuid(), Name = "Kris", Group = 0, Number = 2 });
        // The proxy's calls are handled by MapEditorPageTests.Persistence, and the configuration
        // built above is set on that handler.
        var source = DispatchProxy.Create<IDataSource<GameConfiguration>, MapEditorPageTests.Persistence>();
        ((MapEditorPageTests.Persistence)(object)source).Configuration = configuration;
        var operations = new ConfigurationReadOperations(source, null!, null!);

        async Task<string[]> NamesAsync(string field, string op, string value)
        {
            // Each query names Name as a field of the result, and the helper reads back the Name
            // of every returned item.
            var result = await operations.QueryAsync("ItemDefinition", field, op, value, "Name", 0, 10, default);
            return result["items"]!.AsArray().Select(i => i!["Name"]!.ToString()).ToArray();
        }

        // "eq" matches "Test Blade" given in lower case, so the name comparison ignores case; "ne"
        // keeps only Kris, and "gt" 1 on Number keeps only item number 2.
        Assert.Equal(["Test Blade"], await NamesAsync("Name", "eq", "test blade"));
        Assert.Equal(["Kris"], await NamesAsync("Name", "ne", "Test Blade"));
        Assert.Equal(["Kris"], await NamesAsync("Number", "gt", "1"));
    }
}

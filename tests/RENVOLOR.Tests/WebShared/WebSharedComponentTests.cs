/*
 * Renders shared web components with bUnit and drives them through their DOM. AutoFields has no
 * parameters, so it reaches its model only through the surrounding EditForm, and each test checks
 * that input changes are written to that model. The price item test also cascades an IContext
 * built by DispatchProxy from ItemDefinitionContext, which answers every call from two fixed item
 * definitions. The timetable test stores its configuration in a PlugInConfiguration row and reads
 * it back before checking the plug-in's next start. The toast and DataTable tests register their
 * services before rendering.
 */
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.PeriodicTasks;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.Shared;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Form;
using RENVOLOR.Web.Shared.Components.Toast;
using RENVOLOR.Web.Shared.Services;

using BasicModel = RENVOLOR.Persistence.BasicModel;

namespace RENVOLOR.Tests.WebShared;

public class WebSharedComponentTests : BunitContext
{
    [Fact]
    public void AutoFieldsWritesAChangedFieldToTheObject()
    {
        var settings = new SmallSettings();
        var cut = this.Render<EditForm>(p => p
            .Add(f => f.Model, settings)
            .Add(f => f.ChildContent, _ => builder =>
            {
                builder.OpenComponent<AutoFields>(0);
                builder.CloseComponent();
            }));

        Assert.Contains(cut.FindAll("label"), label => label.TextContent == "Greeting text");
        // Ids are matched by prefix because they begin with the type and property name and may
        // carry a suffix.
        cut.Find("input[id^='SmallSettings-Greeting']").Change("Hello");
        cut.Find("input[id^='SmallSettings-Count']").Change("7");
        // SmallSettings has a single bool, so exactly one checkbox is rendered.
        cut.Find("input[type=checkbox]").Change(true);
        // The select lists the enum's names, so "Friday" ends up as DayOfWeek.Friday.
        cut.Find("select").Change("Friday");

        Assert.Equal("Hello", settings.Greeting);
        Assert.Equal(7, settings.Count);
        Assert.True(settings.IsEnabled);
        Assert.Equal(DayOfWeek.Friday, settings.Day);
    }

    [Fact]
    public void AutoFieldsAddsAndRemovesAnAnnouncementMessage()
    {
        var configuration = new ServerAnnouncementsConfiguration();
        var cut = this.RenderAutoFields(configuration);

        // Add appends one empty message, whose text input is then filled in.
        cut.FindAll("button").Single(b => b.TextContent == "Add").Click();
        cut.Find("input[id^='ServerAnnouncement-TextEn']").Change("Double experience tonight");
        Assert.Equal("Double experience tonight", Assert.Single(configuration.Messages).TextEn);

        cut.FindAll("button").Single(b => b.TextContent == "Remove").Click();
        Assert.Empty(configuration.Messages);
    }

    [Fact]
    public void AutoFieldsEditsANestedObjectAndAListOfNumbers()
    {
        var settings = new NestedSettings();
        var cut = this.RenderAutoFields(settings);

        // The nested object's fields carry the prefix of its own type, SmallSettings, not of
        // NestedSettings.
        cut.Find("input[id^='SmallSettings-Count']").Change("3");
        cut.FindAll("button").Single(b => b.TextContent == "Add").Click();
        // The added list element's input text is parsed into an int before it is stored in the
        // list.
        cut.Find("input[id^='ListElement']").Change("42");

        Assert.Equal(3, settings.Inner.Count);
        Assert.Equal([42], settings.Numbers);
    }

    [Fact]
    public void AutoFieldsAddsAndRemovesAReferencedPriceItem()
    {
        var configuration = new RENVOLOR.GameLogic.PlayerShopCurrencies.PlayerShopCurrenciesConfiguration();
        // Every call on the resulting IContext is routed to ItemDefinitionContext.Invoke.
        var context = DispatchProxy.Create<IContext, ItemDefinitionContext>();
        var cut = this.Render<EditForm>(p => p
            .Add(f => f.Model, configuration)
            .Add(f => f.ChildContent, _ => builder =>
            {
                builder.OpenComponent<CascadingValue<IContext>>(0);
                builder.AddComponentParameter(1, "Value", context);
                builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(inner =>
                {
                    inner.OpenComponent<AutoFields>(0);
                    inner.CloseComponent();
                }));
                builder.CloseComponent();
            }));

        // The value 1 picks Jewel of Chaos, the second entry of ItemDefinitionContext.Items, as
        // the assertion shows.
        cut.Find("select[id^='ListAddition']").Change("1");
        Assert.Equal("Jewel of Chaos", Assert.Single(configuration.PriceItems).Name.ToString());

        cut.FindAll("button").Single(b => b.TextContent == "Remove").Click();
        Assert.Empty(configuration.PriceItems);
    }

    [Fact]
    public void AutoFieldsTakesATimetableWhichIsReadBackAndStartsTheMiniGame()
    {
        var configuration = new BloodCastleStartConfiguration();
        var cut = this.RenderAutoFields(configuration);
        // The times are entered out of order to show that entry order is kept and that the next
        // start still picks the earlier time.
        foreach (var time in new[] { "18:40", "10:15" })
        {
            // The form can hold several fieldsets and Add buttons, so the search is narrowed to
            // the Timetable legend and its last Add.
            cut.FindAll("fieldset").Single(f => f.QuerySelector("legend")!.TextContent == "Timetable").QuerySelectorAll("button").Last(b => b.TextContent == "Add").Click();
            // The last ListElement input belongs to the row just added.
            cut.FindAll("input[id^='ListElement']").Last().Change(time);
        }

        // Storing in a row and reading back yields a new object, so the assertions see only what
        // survives that round trip.
        var row = new PlugInConfiguration();
        row.SetConfiguration(configuration);
        var stored = row.GetConfiguration<BloodCastleStartConfiguration>()!;
        var plugIn = new BloodCastleStartPlugIn { Configuration = stored };

        Assert.Equal(["18:40", "10:15"], this.RenderAutoFields(stored).FindAll("input[id^='ListElement']").Select(i => i.GetAttribute("value")));
        // From 09:00 UTC the timetable holds 18:40 and 10:15, and the earliest later time on the
        // same day is 10:15, even though 18:40 was entered first.
        Assert.Equal(new DateTime(2026, 12, 19, 10, 15, 0, DateTimeKind.Utc), plugIn.GetNextStartUtc(new DateTime(2026, 12, 19, 9, 0, 0, DateTimeKind.Utc), TimeZoneInfo.Utc));
    }

    [Fact]
    public void ToastShownThroughTheServiceAppearsInTheContainer()
    {
        this.Services.AddToasts();
        var cut = this.Render<ToastContainer>();

        this.Services.GetRequiredService<IToastService>().ShowError("Saving failed");

        // WaitForAssertion retries because the toast may be rendered only after ShowError returns.
        cut.WaitForAssertion(() => Assert.Equal("Saving failed", cut.Find(".toast.text-bg-danger .toast-body").TextContent));
    }

    [Fact]
    public void DataTablePagesItsRows()
    {
        this.Services.AddSingleton<IDataService<string>>(new ListDataService(["a", "b", "c", "d", "e"]));
        var cut = this.Render<DataTable<string>>(p => p
            .Add(t => t.PageSize, 2)
            .Add(t => t.ItemTemplate, item => builder => builder.AddMarkupContent(0, $"<td>{item}</td>")));

        // Rows queries the DOM on each call, so every assertion sees the markup as it is after the
        // last click.
        string[] Rows() => cut.FindAll("tbody td").Select(td => td.TextContent).ToArray();
        Assert.Equal(["a", "b"], Rows());

        // With five rows and a page size of 2 the pages are a-b, c-d and e, and each click on the
        // second pagination button moves one page forward.
        cut.FindAll(".pagination button")[1].Click();
        Assert.Equal(["c", "d"], Rows());

        cut.FindAll(".pagination button")[1].Click();
        Assert.Equal(["e"], Rows());
        // On the last page the third pagination item is marked disabled.
        Assert.Contains("disabled", cut.FindAll(".pagination li")[2].ClassName);
    }

    private IRenderedComponent<EditForm> RenderAutoFields(object model) => this.Render<EditForm>(p => p
        .Add(f => f.Model, model)
        .Add(f => f.ChildContent, _ => builder =>
        {
            builder.OpenComponent<AutoFields>(0);
            builder.CloseComponent();
        }));

    /// <summary>A persistence context which holds two item definitions.</summary>
    public class ItemDefinitionContext : DispatchProxy
    {
        /// <summary>
        /// Both entries are BasicModel definitions, so OfType keeps them for any requested type
        /// they derive from.
        /// </summary>
        private static readonly List<object> Items = [new BasicModel.ItemDefinition { Name = "Jewel of Bless" }, new BasicModel.ItemDefinition { Name = "Jewel of Chaos" }];

        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
        {
            // IsSupporting returns true when the asked type is ItemDefinition or derives from it.
            if (targetMethod?.Name == nameof(IContext.IsSupporting))
            {
                return typeof(ItemDefinition).IsAssignableFrom((Type)args![0]!);
            }

            // Any other call is taken to return a generic type whose first type argument is itself
            // generic, and the inner item type T is read from that second level.
            var type = targetMethod!.ReturnType.GetGenericArguments()[0].GetGenericArguments()[0];
            // Items is filtered with Enumerable.OfType for T through reflection, and the return
            // type is built with that sequence as its constructor argument.
            var items = typeof(Enumerable).GetMethod(nameof(Enumerable.OfType))!.MakeGenericMethod(type).Invoke(null, [Items])!;
            return Activator.CreateInstance(targetMethod.ReturnType, items);
        }
    }

    private sealed class NestedSettings
    {
        public SmallSettings Inner { get; set; } = new();

        public List<int> Numbers { get; set; } = [];
    }

    private sealed class SmallSettings
    {
        [Display(Name = "Greeting text")]
        public string Greeting { get; set; } = "Hi";

        public int Count { get; set; }

        public bool IsEnabled { get; set; }

        public DayOfWeek Day { get; set; }
    }

    private sealed class ListDataService(List<string> rows) : IDataService<string>
    {
        public event Action? DataChanged;

        /// <summary>
        /// An offset past the end yields an empty page, and the last page holds fewer rows than
        /// count.
        /// </summary>
        public Task<List<string>> GetAsync(int offset, int count) => Task.FromResult(rows.Skip(offset).Take(count).ToList());
    }
}

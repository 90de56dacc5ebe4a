using System.Reflection;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// A page which edits one map of the game configuration with the editor component <typeparamref name="TEditor"/>:
/// it offers the maps to choose from, opens the map of the route (or the first one), hands it with the configuration's
/// persistence context to the editor and saves the configuration when the editor submits.
/// </summary>
/// <typeparam name="TEditor">The editor component; it takes the parameters <c>Map</c> and <c>OnValidSubmit</c>.</typeparam>
public abstract class MapEditorPageBase<TEditor> : ComponentBase
    where TEditor : IComponent
{
    private List<GameMapDefinition> _maps = [];
    private GameMapDefinition? _map;
    private IContext? _context;

    /// <summary>
    /// Gets or sets the id of the edited map, taken from the route.
    /// </summary>
    [Parameter]
    public Guid SelectedMapId { get; set; }

    /// <summary>
    /// Gets the caption of the page.
    /// </summary>
    protected abstract string Caption { get; }

    /// <summary>
    /// Gets the help text of the page.
    /// </summary>
    protected abstract string HelpText { get; }

    [Inject]
    private IDataSource<GameConfiguration> GameConfigurationSource { get; set; } = null!;

    [Inject]
    private IToastService ToastService { get; set; } = null!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    /// <inheritdoc />
    protected override async Task OnParametersSetAsync()
    {
        var configuration = await GameConfigurationSource.GetOwnerAsync(Guid.Empty).ConfigureAwait(true);
        _context = await GameConfigurationSource.GetContextAsync().ConfigureAwait(true);
        _maps = configuration.Maps.OrderBy(m => m.Number).ToList();
        _map = _maps.FirstOrDefault(m => m.GetId() == SelectedMapId) ?? _maps.FirstOrDefault();
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "h1");
        builder.AddContent(1, Caption);
        builder.CloseElement();
        builder.OpenElement(2, "p");
        builder.AddAttribute(3, "class", "text-body-secondary");
        builder.AddContent(4, HelpText);
        builder.CloseElement();
        if (_map is null)
        {
            return;
        }

        builder.OpenElement(5, "select");
        builder.AddAttribute(6, "class", "form-select mb-3");
        builder.AddAttribute(7, "value", _map.GetId().ToString());
        builder.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnMapSelected));
        foreach (var map in _maps)
        {
            builder.OpenElement(9, "option");
            builder.AddAttribute(10, "value", map.GetId().ToString());
            builder.AddContent(11, $"{map.Number}: {map.Name}");
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.OpenComponent<CascadingValue<IContext>>(12);
        builder.AddComponentParameter(13, "Value", _context);
        builder.AddComponentParameter(14, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<TEditor>(0);
            editor.AddComponentParameter(1, "Map", _map);
            editor.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create(this, SaveAsync));
            editor.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void OnMapSelected(ChangeEventArgs args)
    {
        var route = GetType().GetCustomAttributes<RouteAttribute>().First().Template;
        NavigationManager.NavigateTo($"{route}/{args.Value}");
    }

    private async Task SaveAsync()
    {
        try
        {
            if (_context is not null && await _context.SaveChangesAsync().ConfigureAwait(true))
            {
                ToastService.ShowSuccess($"{_map?.Name} saved.");
            }
            else
            {
                ToastService.ShowInfo("There were no changes to save.");
            }
        }
        catch (Exception exception)
        {
            ToastService.ShowError($"Saving failed: {exception.Message}");
        }
    }
}

/*
 * Provides an administrator page that edits one game map at a time in a JavaScript viewport loaded
 * as a module. On initialization it loads the game configuration context and caches the maps, the
 * monsters and the exit gates of every map. After the first render that has data, it imports the
 * script, creates the editor handle with a .NET callback reference and sends the selected map's
 * tile attributes, spawns and gates. Spawn and gate edits change configuration objects in place
 * and are re-sent through updateEntities, while terrain, objects and lighting stay in the script
 * until SaveAllAsync pulls them back, saves the context and writes client files.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Toast;
using RENVOLOR.Web.Shared.Components.TerrainEditor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using System.Globalization;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Interactive 3D world editor for game maps.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/world-editor")]
[Route("/world-editor/{SelectedMapId:guid}")]
public partial class WorldEditor : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// Module path imported once in OnAfterRenderAsync; it supplies createWorldEditor, whose
    /// returned handle receives every later editor call.
    /// </summary>
    private const string EditorScriptPath = "./_content/RENVOLOR.Web.AdminPanel/js/world-editor.js";

    /// <summary>
    /// Map identifier selected in the world editor.
    /// </summary>
    [Parameter]
    public Guid SelectedMapId { get; set; }

    /// <summary>
    /// Game configuration data source.
    /// </summary>
    [Inject]
    private IDataSource<GameConfiguration> GameConfigurationSource { get; set; } = null!;

    /// <summary>
    /// World editor data service which writes the client data files.
    /// </summary>
    [Inject]
    private WorldEditorDataService DataService { get; set; } = null!;

    /// <summary>
    /// Toast notification service.
    /// </summary>
    [Inject]
    private IToastService ToastService { get; set; } = null!;

    /// <summary>
    /// JavaScript runtime.
    /// </summary>
    [Inject]
    private IJSRuntime JavaScript { get; set; } = null!;

    /// <summary>
    /// Navigation manager.
    /// </summary>
    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    /// <summary>
    /// Logger service.
    /// </summary>
    [Inject]
    private ILogger<WorldEditor> Logger { get; set; } = null!;

    /// <summary>
    /// Element that createWorldEditor receives as the host of the viewport.
    /// </summary>
    private ElementReference _viewportRef;
    /// <summary>
    /// Null until OnInitializedAsync finishes, so placement and saving return early before then;
    /// new entities come from it and SaveChangesAsync persists them.
    /// </summary>
    private IContext? _context;
    private GameConfiguration _config = null!;
    /// <summary>
    /// Sorted by Number; the map selector and the lookups by id read from this list.
    /// </summary>
    private List<GameMapDefinition> _maps = [];
    private List<MonsterDefinition> _monsters = [];
    /// <summary>
    /// Exit gates of all maps, so an enter gate can target a gate on any map; adding or removing an
    /// exit gate on this page updates both this list and the map.
    /// </summary>
    private List<ExitGate> _allExitGates = [];
    private GameMapDefinition? _selectedMap;
    private bool _isLoading = true;
    private bool _isSaving;
    /// <summary>
    /// Set whenever a full setMap is needed; OnAfterRenderAsync clears it before awaiting the load,
    /// so a render during that await does not start a second load.
    /// </summary>
    private bool _needsMapPush = true;

    /// <summary>
    /// Null until the first qualifying render, and that null check is what triggers the import.
    /// </summary>
    private IJSObjectReference? _jsModule;
    private IJSObjectReference? _editorHandle;
    /// <summary>
    /// Lets the script call the JSInvokable methods below; it is disposed in DisposeAsync.
    /// </summary>
    private DotNetObjectReference<WorldEditor>? _dotNetRef;
    /// <summary>
    /// Token for the data-source calls, cancelled when the page is disposed.
    /// </summary>
    private CancellationTokenSource? _disposeCts;

    /// <summary>
    /// Mirrors the script's undo history and changes only through OnHistoryChangedAsync.
    /// </summary>
    private bool _canUndo;
    private bool _canRedo;

    private bool _showOverlay = true;
    private bool _showSpawns = true;
    private bool _showGates = true;

    /// <summary>
    /// The tool name is always sent together with _brushRadius in setTool.
    /// </summary>
    private string _activeTool = "inspect";
    private string _cameraMode = "orbit";
    private string _activeTab = "spawns";
    private string _renderModeLabel = "Three.js";
    /// <summary>
    /// Kept in 1..12 by OnBrushRadiusChangedAsync; the jump coordinates start at tile 128,128 and
    /// are used for focusing and as the camera-mode target.
    /// </summary>
    private int _brushRadius = 2;
    private int _jumpX = 128;
    private int _jumpY = 128;

    /// <summary>
    /// Result of setMap; Mode decides the render label and ObjectCount seeds the object total.
    /// </summary>
    private sealed class ViewportLoadInfo
    {
        public string Mode { get; set; } = string.Empty;

        public int ObjectCount { get; set; }
    }

    /// <summary>
    /// Shared by save, minimap and pack actions; the flag marks the message as an error.
    /// </summary>
    private bool _statusError;
    private string? _statusMessage;

    private int _cursorX;
    private int _cursorY;
    private int _cursorHeight;
    private int _cursorFlags;
    /// <summary>
    /// Monster used for new spawns; zero when no monsters exist.
    /// </summary>
    private short _defaultMonsterNumber;

    /// <summary>
    /// Type and scale passed to addObject when the addObject tool places an object.
    /// </summary>
    private int _newObjectType;
    private double _newObjectScale = 1.0;

    /// <summary>
    /// Can exceed the listed rows, because only the first 60 objects are fetched.
    /// </summary>
    private int _totalWorldObjects;
    /// <summary>
    /// Brush intensity stays within 0.05..1.0 through OnLightIntensityChangedAsync.
    /// </summary>
    private string? _lightBrushColor = "#ffd98c";
    private double _lightBrushIntensity = 0.45;
    /// <summary>
    /// Ambient intensity stays within 0.2..2.5 through OnAmbientIntensityChangedAsync.
    /// </summary>
    private string _ambientColor = "#ffffff";
    private double _ambientIntensity = 0.85;
    /// <summary>
    /// Data URL from the last minimap capture.
    /// </summary>
    private string? _minimapPreviewUrl;

    /// <summary>
    /// Result of getObjects: Total counts all objects in the script, and Items holds only the
    /// requested page.
    /// </summary>
    private sealed class WorldObjectPage
    {
        public int Total { get; set; }

        public List<WorldObjectRow> Items { get; set; } = [];
    }

    /// <summary>
    /// One object as reported by the script; Index is its position in the script's list and is what
    /// select, update and remove send back, and edited values reach the script only through
    /// ApplyObjectTransformAsync.
    /// </summary>
    private sealed class WorldObjectRow
    {
        public int Index { get; set; }

        public int Type { get; set; }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        public double AngleX { get; set; }

        public double AngleY { get; set; }

        public double AngleZ { get; set; }

        public double Scale { get; set; }
    }

    private List<WorldObjectRow> _worldObjects = [];
    private object? _confirmRemoveTarget;

    /// <summary>
    /// Called by the script when the pointer moves over a tile; flags holds the raw attribute bits,
    /// which FormatFlags turns into a label.
    /// </summary>
    [JSInvokable]
    public Task OnCursorMovedAsync(int x, int y, int flags, int height)
    {
        _cursorX = x;
        _cursorY = y;
        _cursorFlags = flags;
        _cursorHeight = height;
        StateHasChanged();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Called by the script whenever its history changes, so the undo and redo buttons follow the
    /// script's state.
    /// </summary>
    [JSInvokable]
    public Task OnHistoryChangedAsync(bool canUndo, bool canRedo)
    {
        _canUndo = canUndo;
        _canRedo = canRedo;
        StateHasChanged();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Called by the script with a tile and a tool name; each entity tool builds a rectangle that
    /// starts at the tile and is capped at 255 on each axis.
    /// </summary>
    [JSInvokable]
    public async Task OnTerrainPlaceRequestedAsync(int x, int y, string tool)
    {
        if (_context is null || _selectedMap is null)
        {
            return;
        }

        // Clamping keeps coordinates within byte fields, so -3 becomes 0 and 300 becomes 255.
        byte tileX = (byte)Math.Clamp(x, 0, 255);
        byte tileY = (byte)Math.Clamp(y, 0, 255);

        if (tool == "spawn")
        {
            // Prefers the default monster, else the first; with no monsters, nothing is created
            // and the viewport is not updated.
            MonsterDefinition? mon = _monsters.FirstOrDefault(m => m.Number == _defaultMonsterNumber) ?? _monsters.FirstOrDefault();
            if (mon is null)
            {
                return;
            }

            MonsterSpawnArea spawn = _context.CreateNew<MonsterSpawnArea>();
            spawn.GameMap = _selectedMap;
            spawn.MonsterDefinition = mon;
            spawn.X1 = tileX;
            spawn.Y1 = tileY;
            // Example: a spawn at 253,10 gets X2 = min(255, 257) = 255 and Y2 = 14.
            spawn.X2 = (byte)Math.Min(255, tileX + 4);
            spawn.Y2 = (byte)Math.Min(255, tileY + 4);
            spawn.Quantity = 3;
            spawn.SpawnTrigger = SpawnTrigger.Automatic;

            _selectedMap.MonsterSpawns.Add(spawn);
            _activeTab = "spawns";
        }
        else if (tool == "enterGate")
        {
            EnterGate gate = _context.CreateNew<EnterGate>();
            gate.X1 = tileX;
            gate.Y1 = tileY;
            gate.X2 = (byte)Math.Min(255, tileX + 2);
            gate.Y2 = (byte)Math.Min(255, tileY + 2);
            // One above the highest number on this map, or 1 for the first gate; numbers 3 and 7
            // give 8.
            gate.Number = (short)(_selectedMap.EnterGates.Select(g => g.Number).DefaultIfEmpty((short)0).Max() + 1);
            gate.LevelRequirement = 1;
            // Defaults to the first exit gate in the cross-map list, or null when none exist.
            gate.TargetGate = _allExitGates.FirstOrDefault();

            _selectedMap.EnterGates.Add(gate);
            _activeTab = "enterGates";
        }
        else if (tool == "exitGate")
        {
            ExitGate gate = _context.CreateNew<ExitGate>();
            gate.Map = _selectedMap;
            gate.X1 = tileX;
            gate.Y1 = tileY;
            gate.X2 = (byte)Math.Min(255, tileX + 2);
            gate.Y2 = (byte)Math.Min(255, tileY + 2);
            gate.Direction = Direction.South;

            _selectedMap.ExitGates.Add(gate);
            // Also added to the shared list, so enter gates on any map can pick it in this
            // session.
            _allExitGates.Add(gate);
            _activeTab = "exitGates";
        }
        else if (tool == "addObject" && _editorHandle is not null)
        {
            // The object exists only in the script, so the list is fetched again to show it.
            await _editorHandle.InvokeAsync<int>("addObject", _newObjectType, x, y, _newObjectScale).ConfigureAwait(true);
            _activeTab = "objects";
            await RefreshObjectsListAsync().ConfigureAwait(true);
        }

        // Every path that gets here, including an unrecognized tool, re-sends all spawns and gates
        // so the viewport matches the edited collections.
        await PushEntitiesToViewportAsync().ConfigureAwait(true);
        StateHasChanged();
    }

    /// <summary>
    /// Loads the context before the owning configuration, and ties both calls to _disposeCts; a
    /// route id that matches no map, such as the empty Guid from the id-less route, selects the
    /// first map.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _disposeCts = new CancellationTokenSource();
        _context = await GameConfigurationSource.GetContextAsync(_disposeCts.Token).ConfigureAwait(true);
        _config = await GameConfigurationSource.GetOwnerAsync(cancellationToken: _disposeCts.Token).ConfigureAwait(true);

        _maps = _config.Maps.OrderBy(m => m.Number).ToList();
        _monsters = _config.Monsters.OrderBy(m => m.Number).ToList();
        // The lowest monster number, because the list is sorted.
        _defaultMonsterNumber = _monsters.FirstOrDefault()?.Number ?? 0;
        _allExitGates = _maps.SelectMany(m => m.ExitGates).ToList();
        _selectedMap = _maps.FirstOrDefault(m => m.GetId() == SelectedMapId) ?? _maps.FirstOrDefault();

        _isLoading = false;
        // Makes the next render push the selected map.
        _needsMapPush = true;
    }

    /// <summary>
    /// Does nothing until a map is selected and loading is done, so with no maps the script is
    /// never imported.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (_selectedMap is null || _isLoading)
        {
            return;
        }

        if (_jsModule is null)
        {
            _jsModule = await JavaScript.InvokeAsync<IJSObjectReference>("import", EditorScriptPath).ConfigureAwait(true);
            _dotNetRef = DotNetObjectReference.Create(this);
            // The base URI without its trailing slash plus the API path, so a base ending in
            // "/admin/" gives "/admin/api/world-editor".
            string apiBase = NavigationManager.BaseUri.TrimEnd('/') + "/api/world-editor";
            _editorHandle = await _jsModule.InvokeAsync<IJSObjectReference>("createWorldEditor", _viewportRef, _dotNetRef, new { apiBase }).ConfigureAwait(true);
            // A new handle starts empty, so the map must be pushed even if it was pushed before.
            _needsMapPush = true;
        }

        if (_needsMapPush && _editorHandle is not null)
        {
            // Cleared before the await, so renders during the load skip this block.
            _needsMapPush = false;
            await LoadSelectedMapIntoViewportAsync().ConfigureAwait(true);
        }
    }

    /// <summary>
    /// Returns the Vietnamese text when the UI culture's two-letter ISO language is "vi", and
    /// otherwise the English text.
    /// </summary>
    private static string L(string en, string vi)
    {
        if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase))
        {
            return vi;
        }

        return en;
    }

    /// <summary>
    /// Zero gives Walkable; otherwise bits 1, 4, 8 and 16 add labels joined by "+". For example, 5
    /// gives "Safe+Blocked", 6 gives "Blocked" because bit 2 has no label, and 2 alone gives
    /// "0x02".
    /// </summary>
    private static string FormatFlags(int flags)
    {
        if (flags == 0)
        {
            return L("Walkable", "Đi được");
        }

        List<string> parts = new(4);
        if ((flags & 1) != 0)
        {
            parts.Add(L("Safe", "An toàn"));
        }

        if ((flags & 4) != 0)
        {
            parts.Add(L("Blocked", "Cấm đi"));
        }

        if ((flags & 8) != 0)
        {
            parts.Add(L("NoGround", "Vực"));
        }

        if ((flags & 16) != 0)
        {
            parts.Add(L("Water", "Nước"));
        }

        if (parts.Count == 0)
        {
            return $"0x{flags:X2}";
        }

        return string.Join("+", parts);
    }

    /// <summary>
    /// Builds anonymous objects whose property names become the JSON keys the script reads; enums
    /// are sent as ints, and a spawn with no monster is sent with number 0 and an empty name.
    /// </summary>
    private static List<object> ProjectSpawns(GameMapDefinition map)
    {
        return map.MonsterSpawns
            .Select(s => (object)new
            {
                id = s.GetId().ToString(),
                monsterNumber = s.MonsterDefinition?.Number ?? (short)0,
                monsterName = s.MonsterDefinition?.Designation ?? string.Empty,
                x1 = s.X1,
                y1 = s.Y1,
                x2 = s.X2,
                y2 = s.Y2,
                quantity = s.Quantity,
                direction = (int)s.Direction,
                trigger = (int)s.SpawnTrigger
            })
            .ToList();
    }

    /// <summary>
    /// targetGateId is null when the gate has no target.
    /// </summary>
    private static List<object> ProjectEnterGates(GameMapDefinition map)
    {
        return map.EnterGates
            .Select(g => (object)new
            {
                id = g.GetId().ToString(),
                number = g.Number,
                levelRequirement = g.LevelRequirement,
                x1 = g.X1,
                y1 = g.Y1,
                x2 = g.X2,
                y2 = g.Y2,
                targetGateId = g.TargetGate?.GetId().ToString(),
                targetGateLabel = g.TargetGate?.ToString() ?? string.Empty
            })
            .ToList();
    }

    /// <summary>
    /// Exit gates are projected from this map only, not from the shared list.
    /// </summary>
    private static List<object> ProjectExitGates(GameMapDefinition map)
    {
        return map.ExitGates
            .Select(g => (object)new
            {
                id = g.GetId().ToString(),
                x1 = g.X1,
                y1 = g.Y1,
                x2 = g.X2,
                y2 = g.Y2,
                direction = (int)g.Direction,
                isSpawnGate = g.IsSpawnGate
            })
            .ToList();
    }

    /// <summary>
    /// Converts stored terrain to per-tile attribute bytes and sends them as Base64 with the
    /// projected entities in one setMap call, then updates the label, the object total and the
    /// object list from the result.
    /// </summary>
    private async Task LoadSelectedMapIntoViewportAsync()
    {
        if (_selectedMap is null || _editorHandle is null)
        {
            return;
        }

        string attributesBase64 = Convert.ToBase64String(TerrainFileConverter.GetTileAttributes(_selectedMap.TerrainData));

        List<object> spawns = ProjectSpawns(_selectedMap);
        List<object> enterGates = ProjectEnterGates(_selectedMap);
        List<object> exitGates = ProjectExitGates(_selectedMap);

        ViewportLoadInfo? info = await _editorHandle.InvokeAsync<ViewportLoadInfo>(
            "setMap",
            _selectedMap.Number,
            attributesBase64,
            spawns,
            enterGates,
            exitGates).ConfigureAwait(true);

        // Only the "full-3d-world" mode shows the object count; any other mode or a null result
        // shows the grid label.
        _renderModeLabel = info?.Mode == "full-3d-world"
            ? $"{L("Full 3D World", "Thế giới 3D đầy đủ")} ({info.ObjectCount})"
            : L("3D Terrain Grid", "Lưới địa hình 3D");
        _totalWorldObjects = info?.ObjectCount ?? 0;

        await RefreshObjectsListAsync().ConfigureAwait(true);
        StateHasChanged();
    }

    /// <summary>
    /// Lighter than setMap: it sends only spawns and gates, so the terrain and objects in the
    /// script are not reset.
    /// </summary>
    private async Task PushEntitiesToViewportAsync()
    {
        if (_selectedMap is null || _editorHandle is null)
        {
            return;
        }

        await _editorHandle.InvokeVoidAsync(
            "updateEntities",
            ProjectSpawns(_selectedMap),
            ProjectEnterGates(_selectedMap),
            ProjectExitGates(_selectedMap)).ConfigureAwait(true);
    }

    /// <summary>
    /// An id that matches no map keeps the current map but still reloads it; the route is not
    /// changed.
    /// </summary>
    private async Task OnMapChangedAsync(ChangeEventArgs args)
    {
        if (Guid.TryParse(args.Value?.ToString(), out Guid id))
        {
            _selectedMap = _maps.FirstOrDefault(m => m.GetId() == id) ?? _selectedMap;
            _statusMessage = null;
            await LoadSelectedMapIntoViewportAsync().ConfigureAwait(true);
        }
    }

    /// <summary>
    /// Sends the tool with the current radius, because the script receives both in one call.
    /// </summary>
    private async Task SetToolAsync(string tool)
    {
        _activeTool = tool;
        if (_editorHandle is not null)
        {
            await _editorHandle.InvokeVoidAsync("setTool", tool, _brushRadius).ConfigureAwait(true);
        }
    }

    /// <summary>
    /// Non-integer input is ignored; for example, 20 becomes 12 and 0 becomes 1.
    /// </summary>
    private async Task OnBrushRadiusChangedAsync(ChangeEventArgs args)
    {
        if (int.TryParse(args.Value?.ToString(), out int value))
        {
            _brushRadius = Math.Clamp(value, 1, 12);
            if (_editorHandle is not null)
            {
                await _editorHandle.InvokeVoidAsync("setTool", _activeTool, _brushRadius).ConfigureAwait(true);
            }
        }
    }

    /// <summary>
    /// The jump coordinates go along with the mode as its target tile.
    /// </summary>
    private async Task SetCameraModeAsync(string mode)
    {
        _cameraMode = mode;
        if (_editorHandle is not null)
        {
            await _editorHandle.InvokeVoidAsync("setCameraMode", mode, _jumpX, _jumpY).ConfigureAwait(true);
        }
    }

    private async Task FocusCoordinatesAsync()
    {
        if (_editorHandle is not null)
        {
            await _editorHandle.InvokeVoidAsync("focusTile", _jumpX, _jumpY).ConfigureAwait(true);
        }
    }

    /// <summary>
    /// Copies the tile into the jump fields, so the inputs show the focused tile.
    /// </summary>
    private async Task FocusTileAsync(int x, int y)
    {
        _jumpX = x;
        _jumpY = y;
        await FocusCoordinatesAsync().ConfigureAwait(true);
    }

    /// <summary>
    /// The value may arrive as a bool or a string; anything other than "true" in any letter case
    /// turns the option off.
    /// </summary>
    private async Task ToggleOverlayAsync(ChangeEventArgs args)
    {
        _showOverlay = args.Value is bool b ? b : string.Equals(args.Value?.ToString(), "true", StringComparison.OrdinalIgnoreCase);
        await SyncOverlayOptionsAsync().ConfigureAwait(true);
    }

    private async Task ToggleSpawnsAsync(ChangeEventArgs args)
    {
        _showSpawns = args.Value is bool b ? b : string.Equals(args.Value?.ToString(), "true", StringComparison.OrdinalIgnoreCase);
        await SyncOverlayOptionsAsync().ConfigureAwait(true);
    }

    private async Task ToggleGatesAsync(ChangeEventArgs args)
    {
        _showGates = args.Value is bool b ? b : string.Equals(args.Value?.ToString(), "true", StringComparison.OrdinalIgnoreCase);
        await SyncOverlayOptionsAsync().ConfigureAwait(true);
    }

    /// <summary>
    /// Sends all three visibility flags together, so the script matches the page whichever toggle
    /// changed.
    /// </summary>
    private async Task SyncOverlayOptionsAsync()
    {
        if (_editorHandle is not null)
        {
            await _editorHandle.InvokeVoidAsync("setOverlayOptions", _showOverlay, 0.52, _showSpawns, _showGates).ConfigureAwait(true);
        }
    }

    /// <summary>
    /// The returned bool is not used; button state comes back through OnHistoryChangedAsync.
    /// </summary>
    private async Task UndoAsync()
    {
        if (_editorHandle is not null)
        {
            await _editorHandle.InvokeAsync<bool>("undo").ConfigureAwait(true);
        }
    }

    private async Task RedoAsync()
    {
        if (_editorHandle is not null)
        {
            await _editorHandle.InvokeAsync<bool>("redo").ConfigureAwait(true);
        }
    }

    /// <summary>
    /// The change exists only in memory until SaveAllAsync saves the context.
    /// </summary>
    private async Task RemoveSpawnAsync(MonsterSpawnArea spawn)
    {
        if (_selectedMap is null)
        {
            return;
        }

        _selectedMap.MonsterSpawns.Remove(spawn);
        await PushEntitiesToViewportAsync().ConfigureAwait(true);
    }

    /// <summary>
    /// Field 1 to 4 selects X1, Y1, X2 or Y2; input that is not a number from 0 to 255 fails
    /// byte.TryParse and changes nothing.
    /// </summary>
    private async Task UpdateSpawnCoordAsync(MonsterSpawnArea spawn, int field, ChangeEventArgs args)
    {
        if (!byte.TryParse(args.Value?.ToString(), out byte value))
        {
            return;
        }

        switch (field)
        {
            case 1:
                spawn.X1 = value;
                break;

            case 2:
                spawn.Y1 = value;
                break;

            case 3:
                spawn.X2 = value;
                break;

            case 4:
                spawn.Y2 = value;
                break;
        }

        await PushEntitiesToViewportAsync().ConfigureAwait(true);
    }

    /// <summary>
    /// Input that is not a Guid leaves the target unchanged, and a Guid not in the shared list
    /// clears it; the viewport is not updated here.
    /// </summary>
    private void UpdateEnterGateTarget(EnterGate gate, ChangeEventArgs args)
    {
        if (Guid.TryParse(args.Value?.ToString(), out Guid targetId))
        {
            gate.TargetGate = _allExitGates.FirstOrDefault(g => g.GetId() == targetId);
        }
    }

    private async Task RemoveEnterGateAsync(EnterGate gate)
    {
        _selectedMap?.EnterGates.Remove(gate);
        await PushEntitiesToViewportAsync().ConfigureAwait(true);
    }

    /// <summary>
    /// Removing the gate from the shared list also stops it being offered as a target.
    /// </summary>
    private async Task RemoveExitGateAsync(ExitGate gate)
    {
        _selectedMap?.ExitGates.Remove(gate);
        _allExitGates.Remove(gate);
        await PushEntitiesToViewportAsync().ConfigureAwait(true);
    }

    /// <summary>
    /// _isSaving blocks repeated clicks and overlap with the minimap capture. The terrain comes
    /// from the script first, so the database save includes it; if SaveChangesAsync throws, no
    /// client files are written. Objects and the light map are written only when the script returns
    /// data for them.
    /// </summary>
    private async Task SaveAllAsync()
    {
        if (_isSaving || _selectedMap is null || _context is null || _editorHandle is null)
        {
            return;
        }

        _isSaving = true;
        _statusMessage = null;
        _statusError = false;
        try
        {
            string attributesBase64 = await _editorHandle.InvokeAsync<string>("getTileFlagsBase64").ConfigureAwait(true);
            byte[] attributes = Convert.FromBase64String(attributesBase64);
            // The script's tile flags replace the map's stored terrain in server-file form before
            // the context is saved.
            _selectedMap.TerrainData = TerrainFileConverter.ToServerFile(attributes);

            await _context.SaveChangesAsync().ConfigureAwait(true);

            // Paths of the files written; an empty list produces the "database only" summary.
            List<string> written = new(DataService.WriteClientAttributes(_selectedMap.Number, attributes));

            string objBase64 = await _editorHandle.InvokeAsync<string>("getRawObjectsBase64").ConfigureAwait(true);
            if (!string.IsNullOrEmpty(objBase64))
            {
                written.AddRange(DataService.WriteClientObjects(_selectedMap.Number, Convert.FromBase64String(objBase64)));
            }

            string jpegBase64 = await _editorHandle.InvokeAsync<string>("getLightMapJpegBase64", false).ConfigureAwait(true);
            if (!string.IsNullOrEmpty(jpegBase64))
            {
                written.AddRange(DataService.WriteClientLightMap(_selectedMap.Number, Convert.FromBase64String(jpegBase64)));
            }

            string writtenSummary = written.Count > 0
                ? string.Join(", ", written)
                : L("database only (data directory not present)", "chỉ cơ sở dữ liệu (chưa có thư mục Data)");
            _statusMessage = L(
                $"Saved terrain, objects, lights, spawns, and gates for {_selectedMap.Name} ({writtenSummary}).",
                $"Đã lưu địa hình, vật thể 3D, ánh sáng, bãi quái và cổng cho {_selectedMap.Name} ({writtenSummary}).");
            ToastService.ShowSuccess(_statusMessage);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Failed to save map {MapNumber} in WorldEditor", _selectedMap.Number);
            _statusError = true;
            _statusMessage = ex.Message;
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            // Runs on success and failure, so the page never stays locked in the saving state.
            _isSaving = false;
            StateHasChanged();
        }
    }

    private async Task OpenObjectsTabAsync()
    {
        _activeTab = "objects";
        await RefreshObjectsListAsync().ConfigureAwait(true);
    }

    /// <summary>
    /// Requests the first page of 60 objects, starting at offset 0; a null result leaves the
    /// current list as it is.
    /// </summary>
    private async Task RefreshObjectsListAsync()
    {
        if (_editorHandle is null)
        {
            return;
        }

        WorldObjectPage? page = await _editorHandle.InvokeAsync<WorldObjectPage>("getObjects", 0, 60).ConfigureAwait(true);
        if (page is null)
        {
            return;
        }

        _totalWorldObjects = page.Total;
        _worldObjects = page.Items;
        StateHasChanged();
    }

    private async Task SelectWorldObjectAsync(int index)
    {
        if (_editorHandle is not null)
        {
            await _editorHandle.InvokeVoidAsync("selectObject", index).ConfigureAwait(true);
        }
    }

    /// <summary>
    /// Sends the row's current values, which the inputs may have changed.
    /// </summary>
    private async Task ApplyObjectTransformAsync(WorldObjectRow obj)
    {
        if (_editorHandle is not null)
        {
            await _editorHandle.InvokeAsync<bool>("updateObjectTransform", obj.Index, obj.X, obj.Y, obj.Z, obj.AngleX, obj.AngleY, obj.AngleZ, obj.Scale).ConfigureAwait(true);
        }
    }

    /// <summary>
    /// Fetches the list again after removal, so the rows and their indices match the script's list.
    /// </summary>
    private async Task RemoveWorldObjectAsync(int index)
    {
        if (_editorHandle is null)
        {
            return;
        }

        await _editorHandle.InvokeAsync<bool>("removeObject", index).ConfigureAwait(true);
        await RefreshObjectsListAsync().ConfigureAwait(true);
    }

    /// <summary>
    /// A null value falls back to the default brush color.
    /// </summary>
    private async Task OnLightBrushChangedAsync(ChangeEventArgs args)
    {
        _lightBrushColor = args.Value?.ToString() ?? "#ffd98c";
        if (_editorHandle is not null)
        {
            await _editorHandle.InvokeVoidAsync("setLightBrush", _lightBrushColor, _lightBrushIntensity).ConfigureAwait(true);
        }
    }

    /// <summary>
    /// Parsed with the invariant culture, so "0.5" works in any UI culture, and then clamped to
    /// 0.05..1.0.
    /// </summary>
    private async Task OnLightIntensityChangedAsync(ChangeEventArgs args)
    {
        if (double.TryParse(args.Value?.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
        {
            _lightBrushIntensity = Math.Clamp(value, 0.05, 1.0);
            if (_editorHandle is not null)
            {
                await _editorHandle.InvokeVoidAsync("setLightBrush", _lightBrushColor, _lightBrushIntensity).ConfigureAwait(true);
            }
        }
    }

    private async Task OnAmbientColorChangedAsync(ChangeEventArgs args)
    {
        _ambientColor = args.Value?.ToString() ?? "#ffffff";
        if (_editorHandle is not null)
        {
            await _editorHandle.InvokeVoidAsync("setAmbientLight", _ambientColor, _ambientIntensity).ConfigureAwait(true);
        }
    }

    private async Task OnAmbientIntensityChangedAsync(ChangeEventArgs args)
    {
        if (double.TryParse(args.Value?.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
        {
            // For example, 3 becomes 2.5 and 0 becomes 0.2.
            _ambientIntensity = Math.Clamp(value, 0.2, 2.5);
            if (_editorHandle is not null)
            {
                await _editorHandle.InvokeVoidAsync("setAmbientLight", _ambientColor, _ambientIntensity).ConfigureAwait(true);
            }
        }
    }

    /// <summary>
    /// Shares _isSaving with SaveAllAsync, so a capture and a save cannot run at once. It asks the
    /// script for a 256 capture, writes the decoded RGBA with the reported size, shows the preview
    /// and switches to the lights tab.
    /// </summary>
    private async Task RegenerateMinimapAsync()
    {
        if (_isSaving || _selectedMap is null || _editorHandle is null)
        {
            return;
        }

        _isSaving = true;
        _statusError = false;
        try
        {
            MinimapCaptureResult? capture = await _editorHandle.InvokeAsync<MinimapCaptureResult>("captureMinimapRgba", 256).ConfigureAwait(true);
            byte[] rgba = Convert.FromBase64String(capture.RgbaBase64);
            IReadOnlyList<string> written = DataService.WriteClientMinimap(_selectedMap.Number, rgba, capture.Width, capture.Height);
            _minimapPreviewUrl = capture.PreviewDataUrl;
            _activeTab = "lights";
            _statusMessage = L(
                $"Regenerated minimap ({capture.Width}x{capture.Height}): {string.Join(", ", written)}",
                $"Đã tạo lại minimap ({capture.Width}x{capture.Height}): {string.Join(", ", written)}");
            ToastService.ShowSuccess(_statusMessage);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Failed to regenerate minimap");
            _statusError = true;
            _statusMessage = ex.Message;
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            _isSaving = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Runs synchronously despite returning a Task; the service returns the pack path and its entry
    /// count for the message.
    /// </summary>
    private Task RebuildPackAsync()
    {
        if (_selectedMap is null)
        {
            return Task.CompletedTask;
        }

        _statusError = false;
        try
        {
            (string path, int entries) = DataService.RebuildWorldPack(_selectedMap.Number);
            _statusMessage = L(
                $"Rebuilt .hpk map pack: {path} ({entries} entries).",
                $"Đã đóng gói lại .hpk bản đồ: {path} ({entries} tệp).");
            ToastService.ShowSuccess(_statusMessage);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Failed to rebuild world pack");
            _statusError = true;
            _statusMessage = ex.Message;
            ToastService.ShowError(ex.Message);
        }

        StateHasChanged();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Result of captureMinimapRgba: the pixel size, the raw RGBA as Base64 and a preview data URL.
    /// </summary>
    private sealed class MinimapCaptureResult
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public string RgbaBase64 { get; set; } = string.Empty;

        public string PreviewDataUrl { get; set; } = string.Empty;
    }

    /// <inheritdoc />
    public async ValueTask DisposeAsync()
    {
        // Cancels any data loading still in progress first.
        if (_disposeCts is not null)
        {
            await _disposeCts.CancelAsync().ConfigureAwait(false);
            _disposeCts.Dispose();
            _disposeCts = null;
        }

        if (_editorHandle is not null)
        {
            try
            {
                // Tells the script to tear down the editor before the handle is released;
                // JSDisconnectedException is ignored because the connection to the browser may
                // already be gone.
                await _editorHandle.InvokeVoidAsync("dispose").ConfigureAwait(false);
                await _editorHandle.DisposeAsync().ConfigureAwait(false);
            }
            catch (JSDisconnectedException)
            {
            }
        }

        if (_jsModule is not null)
        {
            try
            {
                await _jsModule.DisposeAsync().ConfigureAwait(false);
            }
            catch (JSDisconnectedException)
            {
            }
        }

        // Released last, after the script has been told to dispose.
        _dotNetRef?.Dispose();
        GC.SuppressFinalize(this);
    }
}

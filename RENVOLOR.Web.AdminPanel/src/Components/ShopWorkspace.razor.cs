/*
 * Renders a shop editor by hand through BuildRenderTree: a catalogue picker, an undo/redo toolbar,
 * a capacity bar, the shop grid and a details pane for the selected item. Every change from
 * adding, duplicating, deleting, dragging, arranging or clearing edits Draft.Storage.Items
 * directly, then goes through EditedAsync, which snapshots the draft with Draft.Record and raises
 * Changed. Undo and redo instead restore a snapshot and go through RestoredAsync, which finds the
 * selection again by Key. Drag state is split across two steps: a drag-start handler stores the
 * dragged item, its origin and the grab offsets, and DropAsync reads them when the drop arrives.
 * Most handlers return early while Busy is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.ItemEditor;
using RENVOLOR.Web.Shared.Components.ItemEdit;
using RENVOLOR.Web.Shared.Components.ItemPicker;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace RENVOLOR.Web.AdminPanel.Components;

/// <summary>The shop-store picker combined with the editable shop grid.</summary>
[Authorize]
public class ShopWorkspace : ComponentBase
{
    /// <summary>
    /// Used for every slot search and fit check. Its callers pass 0 and
    /// InventoryConstants.WarehouseRows as the row bounds.
    /// </summary>
    private readonly InventoryPlacementService _placement =
            new(StorageType.ShopStorage, 0);

    /// <summary>
    /// Used only by PriceText, for the price preview in the details pane.
    /// </summary>
    private readonly ItemPriceCalculator _prices = new();

    /// <summary>
    /// Set by the reference capture in BuildCatalogue, so it is null until the first render. The
    /// button states read it through ?. for that reason.
    /// </summary>
    private ItemPicker _picker;

    /// <summary>
    /// Created once from the first LookupContext and kept after that. It is cascaded to ItemEdit in
    /// place of the outer context.
    /// </summary>
    private ShopDraftContext _draftContext;

    /// <summary>
    /// The selected grid item. It must be an element of Draft.Items, because DeleteAsync removes it
    /// by reference and ArrangeAsync writes slots back by Key.
    /// </summary>
    private ShopItemDraft _selected;

    /// <summary>
    /// For a catalogue drag this is a new item that has not been placed. For a grid drag it is the
    /// existing item itself.
    /// </summary>
    private Item _dragged;

    /// <summary>
    /// Tells DropAsync whether to add a new item with TryAdd or to move an existing one with
    /// TryMoveItem.
    /// </summary>
    private bool _catalogueDrag;

    /// <summary>
    /// The column and row of the cell inside the dragged item where the pointer grabbed it.
    /// DropAsync subtracts them to turn the hovered slot into the item's top-left slot.
    /// </summary>
    private byte _columnOffset;

    private byte _rowOffset;

    /// <summary>
    /// Choose the style and text of the feedback line. An empty message hides that line.
    /// </summary>
    private bool _error;

    private string _message = string.Empty;

    /// <summary>Gets or sets the edited shop snapshot.</summary>
    [Parameter, EditorRequired]
    public ShopDraft Draft { get; set; }

    /// <summary>Gets or sets the read-only definitions the picker and editor validate against.</summary>
    [Parameter, EditorRequired]
    public IContext LookupContext { get; set; }

    /// <summary>Gets or sets the CharacterClass entities, forwarded to the pickers.</summary>
    [Parameter]
    public IReadOnlyList<CharacterClass> Classes { get; set; } = Array.Empty<CharacterClass>();

    /// <summary>Gets or sets the read-only component catalogue <see cref="ItemPicker" /> filters against.</summary>
    [Parameter]
    public IReadOnlyList<ItemDefinition> Definitions { get; set; } = Array.Empty<ItemDefinition>();

    /// <summary>Gets or sets a value indicating whether an async operation is in flight.</summary>
    [Parameter]
    public bool Busy { get; set; }

    /// <summary>
    /// Gets or sets the event callback invoked after every add, removal, move, undo, or redo so the
    /// stock count, the price preview, and <c>CanSave</c> refresh.
    /// </summary>
    [Parameter]
    public EventCallback Changed { get; set; }

    /// <summary>Gets or sets the browser <c>window.confirm</c> bridge for destructive actions.</summary>
    [Inject]
    public IJSRuntime JavaScript { get; set; }

    /// <summary>
    /// Rebuilt on every read from the draft's items, skipping those with no definition. Repeated
    /// definitions collapse into one (Group, Number) entry.
    /// </summary>
    private ISet<(byte Group, short Number)> Stocked =>
            new HashSet<(byte Group, short Number)>(
                    Draft.Items.Where(static i => i.Definition is not null)
                         .Select(static i => (i.Definition.Group, i.Definition.Number)));

    /// <summary>
    /// Sums each item's footprint and counts an item with no definition as 1×1. For example, a 2×3
    /// item plus one such item gives 6 + 1 = 7 cells.
    /// </summary>
    private int CellsUsed => Draft.Items.Sum(static i =>
                                                     (i.Definition?.Width ?? 1) * (i.Definition?.Height ?? 1));

    protected override void OnParametersSet()
    {
        // The ??= keeps the first context even if LookupContext changes later.
        _draftContext ??= new ShopDraftContext(LookupContext);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A disabled fieldset disables every button and input inside it while Busy is set, which
        // adds to the per-handler Busy checks.
        builder.OpenElement(0, "fieldset");
        builder.AddAttribute(1, "disabled", Busy);
        builder.AddAttribute(2, "class", "shop-workspace");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "shop-panes");

        // Each region gives its helper a separate sequence-number space, so the helpers can start
        // numbering at 0 without clashing with this method.
        builder.OpenRegion(5);
        BuildCatalogue(builder);
        builder.CloseRegion();

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "shop-grid-pane");

        builder.OpenRegion(8);
        BuildToolbar(builder);
        builder.CloseRegion();

        builder.OpenRegion(9);
        BuildStatus(builder);
        builder.CloseRegion();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "grid-and-details");
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "shop-grid-scroll");
        builder.OpenComponent<EditForm>(14);
        builder.AddComponentParameter(15, "Model", Draft.Storage);
        // Ignores the EditContext and renders the grid through BuildStorage, converted to a
        // RenderFragment.
        builder.AddAttribute(16, "ChildContent", (RenderFragment<EditContext>)(_ => BuildStorage));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenRegion(17);
        BuildDetails(builder);
        builder.CloseRegion();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildCatalogue(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "shop-catalogue");
        builder.OpenComponent<ItemPicker>(2);
        builder.AddComponentParameter(3, "Definitions", Definitions);
        builder.AddComponentParameter(4, "Classes", Classes);
        // Recomputed on each render, so the picker sees the current contents of the draft.
        builder.AddComponentParameter(5, "Stocked", Stocked);
        builder.AddComponentParameter(6, "Add", EventCallback.Factory.Create<ItemDefinition>(this, AddAsync));
        builder.AddComponentParameter(7,
                                      "DragStarted",
                                      EventCallback.Factory.Create<ItemDefinition>(this, DragDefinition));
        builder.AddComponentParameter(8, "DragEnded", EventCallback.Factory.Create(this, EndDrag));
        builder.AddComponentParameter(9, "Changed", EventCallback.Factory.Create(this, NotifyAsync));
        // Stores the picker instance so the Add buttons can read its Selected, Filter and Matches.
        builder.AddComponentReferenceCapture(10, picker => _picker = (ItemPicker)picker);
        builder.CloseComponent();

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "d-flex gap-2 mt-3 flex-wrap");
        // Disabled unless the picker has at least one selected entry. While _picker is null, the
        // lifted comparison null > 0 is false, so the button stays disabled.
        AddButton(builder,
                  13,
                  "btn btn-primary shop-add-selected",
                  !(_picker?.Selected.Count > 0),
                  AddSelectedAsync,
                  Properties.Resources.ShopEditorAddSelected,
                  Properties.Resources.ShopEditorAddSelected);
        // Disabled unless the filter has a category of 0 or more. A null picker or a null category
        // also leaves it disabled.
        AddButton(builder,
                  14,
                  "btn btn-outline-primary shop-add-category",
                  !(_picker?.Filter.Category >= 0),
                  AddCategoryAsync,
                  Properties.Resources.ShopEditorCategoryHint,
                  Properties.Resources.ShopEditorAddCategory);
        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildToolbar(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-wrap gap-2 mb-3");
        // Undo and redo are enabled only when the draft reports something to undo or redo.
        AddButton(builder,
                  2,
                  "btn btn-outline-secondary shop-undo",
                  !Draft.CanUndo,
                  UndoAsync,
                  Properties.Resources.ShopEditorUndo,
                  Properties.Resources.ShopEditorUndo);
        AddButton(builder,
                  3,
                  "btn btn-outline-secondary shop-redo",
                  !Draft.CanRedo,
                  RedoAsync,
                  Properties.Resources.ShopEditorRedo,
                  Properties.Resources.ShopEditorRedo);
        AddButton(builder,
                  4,
                  "btn btn-outline-primary shop-arrange",
                  false,
                  ArrangeAsync,
                  Properties.Resources.ShopEditorArrangeHint,
                  Properties.Resources.ShopEditorArrange);
        AddButton(builder,
                  5,
                  "btn btn-outline-danger shop-clear",
                  false,
                  ClearAsync,
                  Properties.Resources.ShopEditorClear,
                  Properties.Resources.ShopEditorClear);
        builder.CloseElement();
    }

    private void BuildStatus(RenderTreeBuilder builder)
    {
        // Formats the used cells against InventoryConstants.WarehouseSize. The text shows the raw
        // count even when it exceeds capacity.
        var capacity = string.Format(Properties.Resources.ShopEditorCapacity,
                                     CellsUsed,
                                     InventoryConstants.WarehouseSize);

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "shop-capacity mb-2");
        builder.AddContent(2, capacity);
        builder.CloseElement();

        builder.OpenElement(3, "progress");
        builder.AddAttribute(4, "class", "w-100 mb-3");
        // Capped at WarehouseSize so the bar never passes its max, even when the text reports more
        // cells than fit.
        builder.AddAttribute(5, "value", Math.Min(CellsUsed, (int)InventoryConstants.WarehouseSize));
        builder.AddAttribute(6, "max", InventoryConstants.WarehouseSize);
        builder.AddAttribute(7, "title", capacity);
        builder.CloseElement();

        if (_message.Length > 0)
        {
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "role", "status");
            builder.AddAttribute(10, "class", $"alert {(_error ? "alert-warning" : "alert-info")} shop-feedback");
            builder.AddContent(11, _message);
            builder.CloseElement();
        }

        // Shown whenever the draft fails its own validation, separately from the transient
        // feedback line above.
        if (!Draft.IsValid())
        {
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "role", "alert");
            builder.AddAttribute(14, "class", "alert alert-danger");
            builder.AddContent(15, Properties.Resources.ShopEditorInvalid);
            builder.CloseElement();
        }
    }

    private void BuildStorage(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MuItemStorage>(0);
        builder.AddComponentParameter(1, "Value", Draft.Storage);
        // EditForm and its inputs need the expression to identify the bound field for validation.
        builder.AddComponentParameter(2, "ValueExpression", (Expression<Func<ItemStorage>>)(() => Draft.Storage));
        builder.AddComponentParameter(3, "StorageType", StorageType.ShopStorage);
        builder.AddComponentParameter(4, "SelectedItem", _selected);
        // A grid click is routed to SelectAsync, which also records and notifies.
        builder.AddComponentParameter(5, "SelectedItemChanged", EventCallback.Factory.Create<Item>(this, SelectAsync));
        builder.AddComponentParameter(6, "DraggedItem", _dragged);
        builder.AddComponentParameter(7, "DraggedColumnOffset", _columnOffset);
        builder.AddComponentParameter(8, "DraggedRowOffset", _rowOffset);
        builder.AddComponentParameter(9,
                                      "OnDragStarted",
                                      EventCallback.Factory.Create<(Item Item, byte ColumnOffset, byte RowOffset)>(
                                              this,
                                              DragItem));
        builder.AddComponentParameter(10, "OnDragEnded", EventCallback.Factory.Create(this, EndDrag));
        // The grid reports the hovered slot and whether the drag was cancelled. DropAsync applies
        // the grab offsets.
        builder.AddComponentParameter(11,
                                      "OnItemDropped",
                                      EventCallback.Factory.Create<(byte Slot, int X, int Y, bool Canceled)>(
                                              this,
                                              DropAsync));
        builder.AddComponentParameter(12, "OnDelete", EventCallback.Factory.Create(this, DeleteAsync));
        builder.CloseComponent();
    }

    private void BuildDetails(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "shop-details");
        builder.OpenElement(2, "h2");
        builder.AddAttribute(3, "class", "h5");
        builder.AddContent(4, Properties.Resources.ShopEditorDetails);
        builder.CloseElement();

        // Captured in a local so the ChildContent lambda uses the selection as it was at this
        // render.
        var item = _selected;
        if (item is not null)
        {
            builder.OpenElement(5, "p");
            builder.AddAttribute(6, "class", "shop-price");
            builder.AddAttribute(7, "title", Properties.Resources.ShopEditorPriceHint);
            builder.AddContent(8, PriceText(item));
            builder.CloseElement();

            builder.OpenComponent<CascadingValue<IContext>>(9);
            // Cast to IContext so the cascade matches the CascadingValue<IContext> type that the
            // editor receives.
            builder.AddComponentParameter(10, "Value", (IContext)_draftContext);
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(content => BuildItemEdit(content, item)));
            builder.CloseComponent();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "d-flex flex-wrap gap-2");
            AddButton(builder,
                      14,
                      "btn btn-outline-primary shop-duplicate",
                      false,
                      DuplicateAsync,
                      Properties.Resources.ShopEditorDuplicateHint,
                      Properties.Resources.ShopEditorDuplicate);
            AddButton(builder,
                      15,
                      "btn btn-outline-danger shop-delete",
                      false,
                      DeleteAsync,
                      Properties.Resources.ShopEditorDelete,
                      Properties.Resources.ShopEditorDelete);
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(16, "p");
            builder.AddAttribute(17, "class", "text-muted");
            builder.AddContent(18, Properties.Resources.ShopEditorSelectHint);
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    private void BuildItemEdit(RenderTreeBuilder builder, ShopItemDraft item)
    {
        builder.OpenComponent<ItemEdit>(0);
        builder.AddComponentParameter(1, "Item", item);
        builder.AddComponentParameter(2, "ItemChanged", EventCallback.Factory.Create(this, EditedAsync));
        // Keying by the item makes Blazor discard and recreate ItemEdit when the selection
        // changes, instead of reusing one instance with the previous item's state.
        builder.SetKey(item);
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps each button in its own region at the given sequence, so every button can use sequences
    /// 0 to 6 internally.
    /// </summary>
    private void AddButton(RenderTreeBuilder builder,
                           int sequence,
                           string cssClass,
                           bool disabled,
                           Func<Task> onClick,
                           string title,
                           string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "class", cssClass);
        builder.AddAttribute(3, "disabled", disabled);
        // Creating the callback with this as receiver makes the component re-render after the
        // handler completes.
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        builder.AddAttribute(5, "title", title);
        builder.AddContent(6, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Builds a new draft item with the definition's durability. It has no slot yet, and TryAdd or
    /// the caller assigns one.
    /// </summary>
    private static ShopItemDraft NewItem(ItemDefinition definition) =>
            new() { Definition = definition, Durability = definition.Durability };

    /// <summary>
    /// Returns the unavailable text for an item with no definition. It also returns it when the
    /// calculator throws an invalid-operation, argument or overflow exception, so a bad item cannot
    /// break rendering.
    /// </summary>
    private string PriceText(Item item)
    {
        if (item.Definition is null)
        {
            return Properties.Resources.ShopEditorPriceUnavailable;
        }

        try
        {
            return string.Format(Properties.Resources.ShopEditorPrice, _prices.CalculateFinalBuyingPrice(item));
        }
        catch (Exception exception) when (exception is InvalidOperationException or ArgumentException
                                                                         or OverflowException)
        {
            return Properties.Resources.ShopEditorPriceUnavailable;
        }
    }

    /// <summary>
    /// An explicit slot, as used by a catalogue drop, is tried as given. Otherwise the first free
    /// slot is searched. Either way CanMoveItem must accept it before the item is added, and on
    /// success the new item becomes the selection.
    /// </summary>
    private bool TryAdd(ItemDefinition definition, byte? slot = default)
    {
        var item = NewItem(definition);

        // Definitions with a zero width or height are never placed.
        if (definition.Width == 0 || definition.Height == 0)
        {
            return false;
        }

        var target = slot ?? _placement.FindFreeSlot(item, Draft.Storage.Items);
        if (target is null ||
            !_placement.CanMoveItem(item,
                                    target.Value,
                                    Draft.Storage.Items,
                                    0,
                                    InventoryConstants.WarehouseRows))
        {
            return false;
        }

        item.ItemSlot = target.Value;
        Draft.Storage.Items.Add(item);
        _selected = item;
        return true;
    }

    /// <summary>
    /// Records and notifies whether or not the item fit. A failure only sets the not-fit message
    /// and the warning style.
    /// </summary>
    private async Task AddAsync(ItemDefinition definition)
    {
        if (Busy)
        {
            return;
        }

        _error = !TryAdd(definition);
        _message = _error ? Properties.Resources.ShopEditorDoesNotFit : string.Empty;
        await EditedAsync().ConfigureAwait(true);
    }

    /// <summary>Adds every check-boxed definition the picker holds.</summary>
    private async Task AddSelectedAsync()
    {
        if (_picker is not null)
        {
            await AddManyAsync(_picker.Selected.ToArray()).ConfigureAwait(true);
        }
    }

    /// <summary>
    /// Adds every definition the current filter matches. Some may not fit into the shop grid, so the
    /// confirmation says how many will, and the rest land in the status line rather than overlapping silently.
    /// </summary>
    private async Task AddCategoryAsync()
    {
        // The pattern is null or < 0 rejects a missing picker, filter or category, as well as a
        // negative category.
        if (Busy || _picker?.Filter?.Category is null or < 0)
        {
            return;
        }

        // Taken as an array so the same list is counted here and added later, even if the picker's
        // matches change during the confirm.
        var definitions = _picker.Matches.ToArray();
        // The simulation places candidates into copies, so counting what fits does not touch the
        // draft.
        var tentative = Draft.Items.Select(static i => (Item)ShopItemDraft.Copy(i)).ToList();
        var capacity = 0;

        // Runs the same placement steps as TryAdd against the growing tentative list. Earlier
        // candidates take cells that later ones cannot use.
        foreach (var definition in definitions)
        {
            var candidate = NewItem(definition);
            if (definition.Width == 0 || definition.Height == 0)
            {
                continue;
            }

            var slot = _placement.FindFreeSlot(candidate, tentative);
            if (slot is null ||
                !_placement.CanMoveItem(candidate, slot.Value, tentative, 0, InventoryConstants.WarehouseRows))
            {
                continue;
            }

            candidate.ItemSlot = slot.Value;
            tentative.Add(candidate);
            capacity++;
        }

        // The prompt receives the total, the number that fit and the remainder. For example, 10
        // matches with 7 fitting gives 10, 7 and 3.
        if (await JavaScript
                  .InvokeAsync<bool>("window.confirm",
                                     string.Format(Properties.Resources.ShopEditorBulkConfirm,
                                                   definitions.Length,
                                                   capacity,
                                                   definitions.Length - capacity))
                  .ConfigureAwait(true))
        {
            // Places the items for real through TryAdd, starting again from the current draft
            // rather than reusing the simulated slots.
            await AddManyAsync(definitions).ConfigureAwait(true);
        }
    }

    private async Task AddManyAsync(IReadOnlyList<ItemDefinition> definitions)
    {
        if (Busy)
        {
            return;
        }

        // Runs TryAdd once per definition in list order, counting successes. Each success occupies
        // cells before the next attempt, and the last added item becomes the selection.
        var added = definitions.Count(d => TryAdd(d));
        // Marks the result as a warning if any definition did not fit. The message reports both
        // the added count and the failed count.
        _error = added < definitions.Count;
        _message = string.Format(Properties.Resources.ShopEditorAdded, added, definitions.Count - added);
        await EditedAsync().ConfigureAwait(true);
    }

    /// <summary>
    /// Reflows the whole grid first-fit, largest footprint first, so the cells are packed rather than
    /// leaving gaps left behind by removals.
    /// </summary>
    private async Task ArrangeAsync()
    {
        if (Busy)
        {
            return;
        }

        // The copies are placed here one by one, so each search sees only the items placed before
        // it.
        var placed = new List<Item>();
        // Works on copies sorted by footprint area, then by height, both descending. For example,
        // a 2×2 item (area 4) goes before a 1×3 item (area 3), and a 1×2 item goes before a 2×1
        // item because its height is larger.
        var arranged = Draft.Items.Select(static i => (ShopItemDraft)ShopItemDraft.Copy(i))
                            .OrderByDescending(static i => (i.Definition?.Width ?? 1) *
                                                           (i.Definition?.Height ?? 1))
                            .ThenByDescending(static i => i.Definition?.Height)
                            .ToArray();
        foreach (var item in arranged)
        {
            var definition = item.Definition;
            // An item with no definition or with a zero dimension cannot be placed, and this
            // aborts the whole arrange.
            var slot = definition is null || definition.Width == 0 || definition.Height == 0
                               ? default(byte?)
                               : _placement.FindFreeSlot(item, placed);
            if (slot is null)
            {
                _message = Properties.Resources.ShopEditorArrangeFailed;
                _error = true;
                // Returns without recording or notifying. The draft's items keep their old slots
                // because only the copies were changed.
                return;
            }

            item.ItemSlot = slot.Value;
            placed.Add(item);
        }

        // Copies the new slots back onto the real items by Key. Single requires each Key to match
        // exactly one copy.
        foreach (var original in Draft.Items)
        {
            original.ItemSlot = arranged.Single(c => c.Key == original.Key).ItemSlot;
        }

        _message = string.Empty;
        _error = false;
        await EditedAsync().ConfigureAwait(true);
    }

    private async Task ClearAsync()
    {
        // The Busy check short-circuits before the browser confirm is shown. A declined confirm
        // also changes nothing.
        if (Busy ||
            !await JavaScript.InvokeAsync<bool>("window.confirm",
                                                string.Format(Properties.Resources.ShopEditorClearConfirm,
                                                              Draft.Storage.Items.Count))
                             .ConfigureAwait(true))
        {
            return;
        }

        Draft.Storage.Items.Clear();
        _selected = null;
        await EditedAsync().ConfigureAwait(true);
    }

    private async Task DuplicateAsync()
    {
        // The property pattern requires a non-null selection whose definition has a positive width
        // and height.
        if (Busy || _selected is not { Definition.Width: > 0, Definition.Height: > 0 })
        {
            return;
        }

        // The copy is placed with the same search and fit check as a new item. On success it
        // becomes the selection.
        var copy = ShopItemDraft.Copy(_selected, true);
        var slot = _placement.FindFreeSlot(copy, Draft.Storage.Items);
        if (slot is not null &&
            _placement.CanMoveItem(copy, slot.Value, Draft.Storage.Items, 0, InventoryConstants.WarehouseRows))
        {
            copy.ItemSlot = slot.Value;
            Draft.Storage.Items.Add(copy);
            _selected = copy;
            _error = false;
            _message = string.Empty;
        }
        else
        {
            _error = true;
            _message = Properties.Resources.ShopEditorDoesNotFit;
        }

        // Records and notifies in both branches, including when the copy did not fit.
        await EditedAsync().ConfigureAwait(true);
    }

    private async Task DeleteAsync()
    {
        if (Busy || _selected is null)
        {
            return;
        }

        // Removes the selected instance by reference, then clears the selection so the details
        // pane shows the hint.
        Draft.Storage.Items.Remove(_selected);
        _selected = null;
        await EditedAsync().ConfigureAwait(true);
    }

    private async Task SelectAsync(Item item)
    {
        if (Busy)
        {
            return;
        }

        // An item that is not a ShopItemDraft clears the selection. Even a plain selection change
        // goes through EditedAsync and therefore calls Draft.Record.
        _selected = item as ShopItemDraft;
        await EditedAsync().ConfigureAwait(true);
    }

    /// <summary>
    /// Undo and redo use RestoredAsync instead of EditedAsync, so restoring a snapshot does not
    /// call Draft.Record.
    /// </summary>
    private async Task UndoAsync()
    {
        Draft.Undo();
        await RestoredAsync().ConfigureAwait(true);
    }

    private async Task RedoAsync()
    {
        Draft.Redo();
        await RestoredAsync().ConfigureAwait(true);
    }

    /// <summary>
    /// Re-finds the selection after an undo or redo: the restored collection holds new copies, so the
    /// previously selected reference no longer belongs to it.
    /// </summary>
    private async Task RestoredAsync()
    {
        // Looks up the item with the old selection's Key among the restored copies. The result is
        // null if no item has that Key.
        _selected = Draft.Items.FirstOrDefault(i => i.Key == _selected?.Key);
        // Any drag reference would point at an item from before the restore, so the drag is
        // dropped.
        EndDrag();
        _message = string.Empty;
        _error = false;
        await NotifyAsync().ConfigureAwait(true);
    }

    private async Task EditedAsync()
    {
        // Records before notifying, so the new snapshot already exists when the parent refreshes
        // the save state and undo buttons.
        Draft.Record();
        await NotifyAsync().ConfigureAwait(true);
    }

    private Task NotifyAsync() => Changed.InvokeAsync();

    private void DragDefinition(ItemDefinition definition)
    {
        if (Busy)
        {
            return;
        }

        // A catalogue drag starts from a new item grabbed at its top-left cell, so both offsets
        // are zero.
        _dragged = NewItem(definition);
        _catalogueDrag = true;
        _columnOffset = 0;
        _rowOffset = 0;
    }

    private void DragItem((Item Item, byte ColumnOffset, byte RowOffset) drag)
    {
        if (Busy)
        {
            return;
        }

        (_dragged, _columnOffset, _rowOffset) = drag;
        _catalogueDrag = false;
    }

    /// <summary>
    /// Only the item and the origin are reset. The next drag start overwrites the offsets.
    /// </summary>
    private void EndDrag()
    {
        _dragged = null;
        _catalogueDrag = false;
    }

    private async Task DropAsync((byte Slot, int X, int Y, bool Canceled) target)
    {
        // Read once so the rest of the handler works on the item that was dragged, even though
        // EndDrag clears the field.
        var dragged = _dragged;
        if (Busy || dragged is null)
        {
            return;
        }

        // A cancelled drop ends the drag without recording or changing the feedback line.
        if (target.Canceled)
        {
            EndDrag();
            return;
        }

        // Converts the hovered slot to the top-left slot. If RowSize were 8, a drop on slot 20
        // grabbed at row offset 1 and column offset 2 would give 20 − 8 − 2 = 10. The result is an
        // int and can be negative.
        var slot = target.Slot - (_rowOffset * InventoryConstants.RowSize) - _columnOffset;
        // The range check runs before the byte casts, so an out-of-range result is treated as not
        // fitting. A catalogue drop adds a new item at the slot, and a grid drop moves the
        // existing item.
        var placed = slot >= 0 && slot < InventoryConstants.WarehouseSize &&
                     (_catalogueDrag
                              ? dragged.Definition is not null && TryAdd(dragged.Definition, (byte)slot)
                              : _placement.TryMoveItem(dragged,
                                                       (byte)slot,
                                                       Draft.Storage.Items,
                                                       0,
                                                       InventoryConstants.WarehouseRows));

        _error = !placed;
        _message = placed ? string.Empty : Properties.Resources.ShopEditorDoesNotFit;
        EndDrag();
        await EditedAsync().ConfigureAwait(true);
    }
}

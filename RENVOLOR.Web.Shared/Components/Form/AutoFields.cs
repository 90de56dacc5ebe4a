using System.Collections;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Composition;
using RENVOLOR.Persistence;
using RENVOLOR.Web.Shared.Inputs;

namespace RENVOLOR.Web.Shared.Components.Form;

/// <summary>
/// Renders an input for each editable property of the model of the cascaded <see cref="EditContext"/>, chosen by the
/// property's type; captions, descriptions and order come from <see cref="DisplayAttribute"/>. Objects which are
/// <see cref="MemberOfAggregateAttribute">members of the aggregate</see> get their fields in a group of their own,
/// other referenced objects a select of the objects in the cascaded persistence context. Plain objects (configuration
/// objects, not entities of the data model) get a group too, and lists of them or of simple values a group with an
/// editable entry per element. The lists of the data model get such a group as well: members of the aggregate are
/// edited in place, referenced objects chosen out of the persistence context.
/// </summary>
public class AutoFields : ComponentBase, IDisposable
{
    /// <summary>
    /// How deep fields of aggregate members are shown, which guards against cycles.
    /// </summary>
    private const int MaximumDepth = 4;

    /// <summary>
    /// The assemblies of the data model, whose classes are persisted entities and not edited as plain objects.
    /// </summary>
    private static readonly Assembly[] DataModelAssemblies = [typeof(MemberOfAggregateAttribute).Assembly, typeof(AttributeDefinition).Assembly];

    private static readonly MethodInfo AddInputMethod = typeof(AutoFields).GetMethod(nameof(AddInput), BindingFlags.NonPublic | BindingFlags.Instance)!;

    private static readonly HashSet<Type> NumberTypes = [typeof(int), typeof(long), typeof(short), typeof(float), typeof(double), typeof(decimal)];

    /// <summary>
    /// The members of the aggregate which were added here, each with its list and the objects made for it.
    /// </summary>
    private readonly List<(IEnumerable List, Type ElementType, List<object> Made)> additions = [];

    /// <summary>
    /// Gets or sets the edit context whose model is edited.
    /// </summary>
    [CascadingParameter]
    public EditContext? EditContext { get; set; }

    /// <summary>
    /// Gets or sets the persistence context which holds the objects which the edited object can reference.
    /// </summary>
    [CascadingParameter]
    public IContext? PersistenceContext { get; set; }

    /// <summary>
    /// Gets or sets the names of the properties which are not shown, e.g. a list which the page edits by its own form.
    /// </summary>
    [Parameter]
    public IReadOnlyCollection<string> HiddenProperties { get; set; } = [];

    /// <summary>
    /// Gets or sets a value indicating whether lists are not shown, e.g. on the general page of the game configuration.
    /// </summary>
    [Parameter]
    public bool HideCollections { get; set; }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (this.EditContext?.Model is { } model)
        {
            this.AddFields(builder, model, 0);
        }
    }

    private static IEnumerable<PropertyInfo> EditablePropertiesOf(Type type)
    {
        return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
            .Where(p => p.GetCustomAttribute<BrowsableAttribute>()?.Browsable != false)
            .Where(p => p.GetCustomAttribute<DisplayAttribute>()?.GetAutoGenerateField() != false)
            .Where(p => p.GetCustomAttribute<ScaffoldColumnAttribute>()?.Scaffold != false)
            .OrderBy(p => p.GetCustomAttribute<DisplayAttribute>()?.GetOrder() ?? 10000)
            .ThenBy(p => p.MetadataToken);
    }

    private static bool IsSimple(Type type)
    {
        var underlying = Nullable.GetUnderlyingType(type) ?? type;
        return underlying.IsPrimitive || underlying.IsEnum || underlying == typeof(string) || underlying == typeof(decimal)
               || underlying == typeof(DateTime) || underlying == typeof(DateTimeOffset) || underlying == typeof(DateOnly)
               || underlying == typeof(TimeSpan) || underlying == typeof(TimeOnly) || underlying == typeof(Guid);
    }

    private static Type? ElementTypeOf(Type type)
    {
        return type == typeof(string) ? null : type.GetInterfaces().Append(type)
            .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>))?.GetGenericArguments()[0];
    }

    private static Type? InputTypeFor(PropertyInfo property)
    {
        var type = property.PropertyType;
        var underlying = Nullable.GetUnderlyingType(type) ?? type;
        if (type == typeof(string))
        {
            return property.GetCustomAttribute<DataTypeAttribute>()?.DataType == DataType.MultilineText ? typeof(InputTextArea) : typeof(InputText);
        }

        if (type == typeof(bool))
        {
            return typeof(InputCheckbox);
        }

        if (NumberTypes.Contains(underlying))
        {
            return typeof(InputNumber<>).MakeGenericType(type);
        }

        if (underlying.IsEnum && underlying.GetCustomAttribute<FlagsAttribute>() is null)
        {
            return typeof(InputSelect<>).MakeGenericType(type);
        }

        if (underlying == typeof(DateTime) || underlying == typeof(DateTimeOffset) || underlying == typeof(DateOnly))
        {
            return typeof(InputDate<>).MakeGenericType(type);
        }

        if (IsSimple(type) || TypeDescriptor.GetConverter(type).CanConvertFrom(typeof(string)))
        {
            return typeof(InputParsed<>).MakeGenericType(type);
        }

        return null;
    }

    private void AddFields(RenderTreeBuilder builder, object model, int depth)
    {
        // A persistence layer's subclass of a data model class (e.g. with its raw navigations and foreign keys) is edited
        // as the data model class.
        var type = model.GetType();
        if (!DataModelAssemblies.Contains(type.Assembly) && type.BaseType is { } baseType && DataModelAssemblies.Contains(baseType.Assembly))
        {
            type = baseType;
        }

        foreach (var property in EditablePropertiesOf(type).Where(p => !this.HiddenProperties.Contains(p.Name)))
        {
            builder.OpenRegion(0);
            this.AddField(builder, model, property, depth);
            builder.CloseRegion();
        }
    }

    private void AddField(RenderTreeBuilder builder, object model, PropertyInfo property, int depth, string? caption = null)
    {
        var display = property.GetCustomAttribute<DisplayAttribute>();
        caption ??= display?.GetName() ?? property.Name;
        var description = display?.GetDescription();
        var type = property.PropertyType;
        var isAggregate = property.GetCustomAttribute<MemberOfAggregateAttribute>() is not null;

        if (ElementTypeOf(type) is { } elementType)
        {
            // Lists of simple values, plain objects or objects of the persistence context are edited element by
            // element, and so are the lists of objects of the persistence context which the data model holds (without
            // a public setter); other collections are not shown.
            var isOfContext = this.PersistenceContext?.IsSupporting(elementType) == true;
            var value = property.GetValue(model);
            if (((property.SetMethod is { IsPublic: true } && value is IList { IsFixedSize: false } && (IsSimple(elementType) || this.IsPlainObject(elementType) || isOfContext))
                 || (isOfContext && DataModelAssemblies.Contains(property.DeclaringType!.Assembly) && value is IEnumerable))
                && !this.HideCollections && depth < MaximumDepth)
            {
                this.AddList(builder, model, property, (IEnumerable)value!, elementType, caption, depth, isAggregate && isOfContext);
            }

            return;
        }

        if (!IsSimple(type) && (isAggregate || this.IsPlainObject(type)))
        {
            // Members of the aggregate and plain objects are edited in place.
            if (typeof(IEnumerable).IsAssignableFrom(type) || property.GetValue(model) is not { } member || depth >= MaximumDepth)
            {
                return;
            }

            builder.OpenElement(0, "fieldset");
            builder.AddAttribute(1, "class", "border rounded p-2 mb-3");
            builder.OpenElement(2, "legend");
            builder.AddAttribute(3, "class", "fs-6");
            builder.AddContent(4, caption);
            builder.CloseElement();
            this.AddFields(builder, member, depth + 1);
            builder.CloseElement();
            return;
        }

        Type? inputType;
        if (!IsSimple(type) && type.IsClass && !typeof(IEnumerable).IsAssignableFrom(type))
        {
            // Referenced objects are chosen out of the cascaded persistence context, when it holds objects of the type.
            if (this.PersistenceContext?.IsSupporting(type) != true)
            {
                return;
            }

            inputType = typeof(LookupField<>).MakeGenericType(type);
        }
        else
        {
            inputType = InputTypeFor(property);
        }

        if (inputType is null || property.SetMethod is not { IsPublic: true })
        {
            return;
        }

        var id = $"{model.GetType().Name}-{property.Name}-{RuntimeHelpers.GetHashCode(model)}";
        var isCheckbox = inputType == typeof(InputCheckbox);
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", isCheckbox ? "form-check mb-3" : "mb-3");
        if (!isCheckbox)
        {
            AddLabel(builder, id, caption, "form-label");
        }

        var valueType = inputType == typeof(InputText) || inputType == typeof(InputTextArea) ? typeof(string) : type;
        AddInputMethod.MakeGenericMethod(valueType).Invoke(this, [builder, inputType, model, property, id, isCheckbox ? "form-check-input" : inputType.Name.StartsWith("InputSelect", StringComparison.Ordinal) || inputType.Name.StartsWith("LookupField", StringComparison.Ordinal) ? "form-select" : "form-control"]);
        if (isCheckbox)
        {
            AddLabel(builder, id, caption, "form-check-label");
        }

        if (description is { Length: > 0 })
        {
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "form-text");
            builder.AddContent(32, description);
            builder.CloseElement();
        }

        builder.OpenComponent<ValidationMessage<object?>>(33);
        builder.AddComponentParameter(34, "For", Expression.Lambda<Func<object?>>(Expression.Convert(Expression.Property(Expression.Constant(model), property), typeof(object))));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private bool IsPlainObject(Type type)
    {
        return type.IsClass && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) is not null && !typeof(IEnumerable).IsAssignableFrom(type)
               && !DataModelAssemblies.Contains(type.Assembly) && this.PersistenceContext?.IsSupporting(type) != true;
    }

    private static void ChangeCollection(IEnumerable list, Type elementType, string method, object? element)
    {
        typeof(ICollection<>).MakeGenericType(elementType).GetMethod(method)!.Invoke(list, [element]);
    }

    private void AddList(RenderTreeBuilder builder, object model, PropertyInfo property, IEnumerable list, Type elementType, string caption, int depth, bool isAggregate)
    {
        builder.OpenElement(40, "fieldset");
        builder.AddAttribute(41, "class", "border rounded p-2 mb-3");
        builder.OpenElement(42, "legend");
        builder.AddAttribute(43, "class", "fs-6");
        builder.AddContent(44, caption);
        builder.CloseElement();
        var isReference = !isAggregate && !IsSimple(elementType) && !this.IsPlainObject(elementType);
        var elements = list.Cast<object?>().ToList();
        for (var i = 0; i < elements.Count; i++)
        {
            var index = i;
            builder.OpenElement(45, "div");
            // Entities are not keys: new ones, without an id yet, equal each other.
            builder.SetKey(this.IsPlainObject(elementType) ? elements[index] : null);
            builder.AddAttribute(46, "class", "border-bottom mb-2");
            builder.OpenRegion(47);
            if (isReference)
            {
                builder.AddContent(48, elements[index] is { } referenced ? LookupField<object>.CaptionOf(referenced) : string.Empty);
            }
            else if (IsSimple(elementType))
            {
                var element = Activator.CreateInstance(typeof(ListElement<>).MakeGenericType(elementType), (IList)list, index)!;
                this.AddField(builder, element, element.GetType().GetProperty(nameof(ListElement<>.Value))!, depth + 1, $"{caption} {index + 1}");
            }
            else if (elements[index] is { } item)
            {
                this.AddFields(builder, item, depth + 1);
            }

            builder.CloseRegion();
            AddListButton(builder, "Remove", "btn btn-sm btn-outline-danger mb-2", EventCallback.Factory.Create(this, () => this.RemoveAsync(model, property, list, elementType, index, elements[index], isAggregate)));
            builder.CloseElement();
        }

        if (isReference)
        {
            // Referenced objects are added by choosing one out of the persistence context.
            var addition = Activator.CreateInstance(typeof(ListAddition<>).MakeGenericType(elementType), list)!;
            this.AddField(builder, addition, addition.GetType().GetProperty(nameof(ListAddition<>.Value))!, depth + 1, $"Add to {caption}");
        }
        else
        {
            AddListButton(builder, "Add", "btn btn-sm btn-outline-secondary", EventCallback.Factory.Create(this, () => this.ChangeList(model, property, () => ChangeCollection(list, elementType, nameof(ICollection<>.Add), this.NewElement(list, elementType, isAggregate)))));
        }

        builder.CloseElement();
    }

    private object? NewElement(IEnumerable list, Type elementType, bool isAggregate)
    {
        if (!isAggregate)
        {
            return elementType == typeof(string) ? string.Empty : Activator.CreateInstance(elementType);
        }

        // A new member of the aggregate is of the context's own type, made outside the context; it is written by the
        // save of this page, and taken out again when the page is left unsaved (see Dispose). Its own single members
        // of the aggregate (e.g. a crafting's settings) are made with it, as nothing else offers to make them.
        var element = this.PersistenceContext!.CreateNewDetached(elementType);
        var made = new List<object> { element };
        foreach (var member in elementType.GetProperties().Where(p => p.IsDefined(typeof(MemberOfAggregateAttribute)) && p.SetMethod is { IsPublic: true } && ElementTypeOf(p.PropertyType) is null && p.GetValue(element) is null))
        {
            made.Add(this.PersistenceContext.CreateNewDetached(member.PropertyType));
            member.SetValue(element, made[^1]);
        }

        this.additions.Add((list, elementType, made));
        return element;
    }

    /// <inheritdoc />
    public void Dispose()
    {
        // The lists are those of the shared configuration: an element added here and not saved would stay there, to be
        // written by another page's save. It is taken out of its list and of the context instead.
        try
        {
            foreach (var (list, elementType, made) in this.additions.Where(addition => this.PersistenceContext!.IsNew(addition.Made[0])))
            {
                made.ForEach(item => this.PersistenceContext!.Detach(item));
                ChangeCollection(list, elementType, nameof(ICollection<>.Remove), made[0]);
            }
        }
        catch (ObjectDisposedException)
        {
            // The context went with its page (e.g. an account's), and the added elements with it.
        }
    }

    private async Task RemoveAsync(object model, PropertyInfo property, IEnumerable list, Type elementType, int index, object? element, bool isAggregate)
    {
        this.ChangeList(model, property, () =>
        {
            if (list is IList { IsFixedSize: false } plainList)
            {
                plainList.RemoveAt(index);
            }
            else
            {
                ChangeCollection(list, elementType, nameof(ICollection<>.Remove), element);
            }
        });

        // A member of the aggregate goes with its list; a new one, without a key, was never in the context.
        if (isAggregate && element is IIdentifiable { Id: var id } && id != Guid.Empty)
        {
            await this.PersistenceContext!.DeleteAsync(element).ConfigureAwait(true);
        }
    }

    private static void AddListButton(RenderTreeBuilder builder, string text, string cssClass, EventCallback onClick)
    {
        builder.OpenRegion(50);
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "class", cssClass);
        builder.AddAttribute(3, "onclick", onClick);
        builder.AddContent(4, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    private void ChangeList(object model, PropertyInfo property, Action change)
    {
        change();
        this.EditContext?.NotifyFieldChanged(new FieldIdentifier(model, property.Name));
    }

    private static void AddLabel(RenderTreeBuilder builder, string id, string caption, string cssClass)
    {
        builder.OpenRegion(0);
        builder.OpenElement(0, "label");
        builder.AddAttribute(1, "for", id);
        builder.AddAttribute(2, "class", cssClass);
        builder.AddContent(3, caption);
        builder.CloseElement();
        builder.CloseRegion();
    }

    private void AddInput<TValue>(RenderTreeBuilder builder, Type inputType, object model, PropertyInfo property, string id, string cssClass)
    {
        builder.OpenComponent(20, inputType);
        builder.AddComponentParameter(21, "Value", (TValue?)property.GetValue(model));
        builder.AddComponentParameter(22, "ValueChanged", EventCallback.Factory.Create<TValue>(this, value => property.SetValue(model, value)));
        builder.AddComponentParameter(23, "ValueExpression", Expression.Lambda<Func<TValue>>(Expression.Property(Expression.Constant(model), property)));
        builder.AddAttribute(24, "id", id);
        builder.AddAttribute(25, "class", cssClass);
        if (inputType.IsGenericType && inputType.GetGenericTypeDefinition() == typeof(InputSelect<>))
        {
            builder.AddComponentParameter(26, "ChildContent", (RenderFragment)(options => AddEnumOptions(options, typeof(TValue))));
        }

        builder.CloseComponent();
    }

    private static void AddEnumOptions(RenderTreeBuilder builder, Type type)
    {
        var enumType = Nullable.GetUnderlyingType(type) ?? type;
        if (enumType != type)
        {
            builder.OpenElement(0, "option");
            builder.AddAttribute(1, "value", string.Empty);
            builder.CloseElement();
        }

        foreach (var name in Enum.GetValues(enumType).Cast<Enum>().Distinct().Select(value => value.ToString()))
        {
            builder.OpenElement(2, "option");
            builder.AddAttribute(3, "value", name);
            builder.AddContent(4, enumType.GetField(name)?.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? name);
            builder.CloseElement();
        }
    }

    /// <summary>
    /// The object chosen to be added to a list of referenced objects, as a property which the inputs can edit.
    /// </summary>
    /// <typeparam name="T">The type of the elements.</typeparam>
    private sealed class ListAddition<T>(ICollection<T> list)
        where T : class
    {
        public T? Value
        {
            get => null;
            set
            {
                if (value is not null && !list.Contains(value))
                {
                    list.Add(value);
                }
            }
        }
    }

    /// <summary>
    /// An element of a list of simple values, as a property which the inputs can edit.
    /// </summary>
    /// <typeparam name="T">The type of the elements.</typeparam>
    private sealed class ListElement<T>(IList list, int index)
    {
        public T Value
        {
            get => (T)list[index]!;
            set => list[index] = value;
        }
    }
}

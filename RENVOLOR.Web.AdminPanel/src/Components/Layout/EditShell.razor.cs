using System;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using RENVOLOR.DataModel;
using RENVOLOR.Persistence;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.AdminPanel.Properties;

namespace RENVOLOR.Web.AdminPanel.Components.Layout
{
	/// <summary>
	/// Admin edit page chrome shared by every edit page: the entity breadcrumb, the localized "Edit"
	/// heading, contextual help, optional download and editor markup, then the cascaded persistence
	/// context around the page form.
	/// </summary>
	[Authorize]
	public class EditShell
		:ComponentBase
	{
		/// <summary>The entity being edited; nothing renders while it is still null.</summary>
		[Parameter]
		public object Model { get; set; }

		/// <summary>The entity type behind <see cref="Model"/> (used for the heading caption).</summary>
		[Parameter]
		public Type ModelType { get; set; }

		/// <summary>The persistence context handed down to the page form.</summary>
		[Parameter]
		public IContext PersistenceContext { get; set; }

		/// <summary>Whether the shell owns <see cref="PersistenceContext"/> outright (cascaded fixed).</summary>
		[Parameter]
		public bool IsOwningContext { get; set; }

		/// <summary>Pre-rendered download button markup, placed under the help text.</summary>
		[Parameter]
		public string DownloadMarkup { get; set; }

		/// <summary>Pre-rendered editor link markup, placed under the download markup. Empty renders nothing extra.</summary>
		[Parameter]
		public string EditorsMarkup { get; set; }

		/// <summary>The page form, rendered inside the cascaded context.</summary>
		[Parameter]
		public RenderFragment ChildContent { get; set; }

		/// <summary>Localized help text; defaults to the config page text.</summary>
		[Parameter]
		public string HelpText { get; set; } = Resources.PageHelpTextEditConfig;

		/// <summary>
		/// Both Model and ModelType must be set before anything renders. Pages can therefore place
		/// the shell before their entity has loaded.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			if (Model == null || ModelType == null)
				return;

			builder.OpenComponent<Breadcrumb>(0);
			builder.AddComponentParameter(1, "Caption", Model.GetName());
			builder.CloseComponent();
			builder.AddMarkupContent(2, "\n");

			builder.OpenElement(3, "h1");
			builder.AddContent(4, Resources.Edit);
			builder.AddContent(5, " ");
			builder.AddContent(6, ModelResourceProvider.GetTypeCaption(ModelType, null));
			builder.CloseElement();
			builder.AddMarkupContent(7, "\n");

			builder.OpenComponent<PageHelp>(8);
			builder.AddComponentParameter(9, "Text", HelpText);
			builder.CloseComponent();
			builder.AddMarkupContent(10, "\n");

			// Both markup strings are inserted as raw HTML without encoding, so callers must pass
			// markup that is already safe to embed. Null is treated as empty.
			builder.AddContent(11, new MarkupString(DownloadMarkup ?? string.Empty));
			builder.AddMarkupContent(12, "\n");
			builder.AddContent(13, new MarkupString(EditorsMarkup ?? string.Empty));
			builder.AddMarkupContent(14, "\n\n");

			// With IsFixed true, descendants read the context once and do not subscribe. A context
			// swapped in after the first render does not reach them.
			builder.OpenComponent<CascadingValue<IContext>>(15);
			builder.AddComponentParameter(16, "Value", PersistenceContext);
			builder.AddComponentParameter(17, "IsFixed", IsOwningContext);
			// Sequence numbers inside this nested fragment belong to its own builder and do not
			// clash with the outer ones.
			builder.AddAttribute(18, "ChildContent", (RenderFragment)(content => content.AddContent(19, ChildContent)));
			builder.CloseComponent();
		}
	}
}

/*
 * Shows the current creation session from the injected CreationPanelService as a side panel with a
 * collapse toggle and, when expanded, an item creation form. The component subscribes to the
 * service's StateChanged event on initialization and unsubscribes on disposal, re-rendering
 * whenever the service reports a change. Submitting and cancelling in the form are passed on to
 * the service, and a failed completion is reported as an error toast rather than propagated.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using RENVOLOR.Web.Shared.Components.Form;
using RENVOLOR.Web.Shared.Components.Toast;
using RENVOLOR.Web.Shared.Services;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.AdminPanel.Services;

namespace RENVOLOR.Web.AdminPanel.Components.Layout
{
	[Authorize]
	public class CreationPanel : ComponentBase, IDisposable
	{
		[Inject]
		private IToastService ToastService { get; set; }

		[Inject]
		private CreationPanelService Panel { get; set; }

		protected override void OnInitialized()
		{
			base.OnInitialized();
			Panel.StateChanged += OnStateChanged;
		}

		public void Dispose()
		{
			Panel.StateChanged -= OnStateChanged;
		}

		private void OnStateChanged()
		{
			// InvokeAsync marshals the re-render onto the component's renderer, since the event
			// may be raised from outside it.
			InvokeAsync(StateHasChanged);
		}

		async Task OnSubmitAsync()
		{
			try
			{
				await Panel.CompleteAsync();
			}
			catch (Exception ex)
			{
				// Any exception from completion ends here, whatever its type; its message is
				// inserted into the localized error text.
				ToastService.ShowError(
					string.Format(Resources.CouldNotSaveEntry, ex.Message));
			}
		}

		Task OnCancelAsync()
		{
			return Panel.CancelAsync();
		}

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			CreationSession session = Panel.Current;

			// Without an active session nothing renders at all, not even the toggle.
			if (session == null)
				return;

			bool collapsed = Panel.IsCollapsed;

			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "creation-panel " + (collapsed ? "collapsed" : "expanded"));

			builder.OpenElement(3, "button");
			builder.AddAttribute(4, "type", "button");
			builder.AddAttribute(5, "class", "collapse-toggle");
			builder.AddAttribute(6, "title", collapsed ? Resources.ShowEntryForm : Resources.HideEntryForm);
			// Because the callback's receiver is this component, Blazor re-renders it after
			// ToggleCollapse runs.
			builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Panel.ToggleCollapse));
			builder.OpenElement(9, "span");
			builder.AddAttribute(10, "class", "oi " + (collapsed ? "oi-chevron-left" : "oi-chevron-right"));
			builder.AddAttribute(11, "aria-hidden", "true");
			builder.CloseElement();
			builder.CloseElement();

			// When collapsed only the toggle remains; the form component is removed from the tree
			// until the panel is expanded again.
			if (!collapsed)
			{
				builder.OpenElement(13, "div");
				builder.AddAttribute(14, "class", "creation-panel-body");

				builder.OpenElement(16, "h3");
				builder.AddContent(18, session.Title);
				builder.CloseElement();
				builder.AddMarkupContent(19, "\n                ");

				builder.OpenComponent<ItemCreationForm>(20);
				builder.AddComponentParameter(21, "Item", session.Item);
				builder.AddComponentParameter(22, "PersistenceContext", session.Context);
				builder.AddComponentParameter(23, "Owner", session.Owner);
				builder.AddComponentParameter(24, "OnValidSubmit", EventCallback.Factory.Create(this, OnSubmitAsync));
				builder.AddComponentParameter(25, "OnCancel", EventCallback.Factory.Create(this, OnCancelAsync));
				builder.CloseComponent();

				builder.CloseElement();
			}

			builder.CloseElement();
		}
	}
}

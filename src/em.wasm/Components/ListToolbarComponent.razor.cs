/*
 * Renders a list toolbar as nested MudBlazor papers: a title, a refresh button, an add button, an
 * empty stretching spacer and a search field, placed left to right by their flex order classes.
 * The search field keeps its text in the private searchString through two-way binding, and every
 * outgoing event that carries text reads it from there. Refresh and search both hand the current
 * text to the parent through their callbacks, while add sends no data. A callback the parent
 * leaves unset does nothing when invoked.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace em.wasm.Components
{
	/// <summary>
	/// Klasa koji predstavlja komponentu toolbara za liste.
	/// </summary>
	public class ListToolbarComponent : ComponentBase
	{
		#region Polja
		/// <summary>
		/// Holds the latest search text. It starts empty, so a refresh before any typing sends an
		/// empty string rather than null.
		/// </summary>
		string searchString = string.Empty;
		#endregion

		#region Parametri
		/// <summary>
		/// Dobija naziv toolbara.
		/// </summary>
		[Parameter]
		public string Title { get; set; }

		/// <summary>
		/// Ažurira listu.
		/// </summary>
		[Parameter]
		public EventCallback<string> OnRefreshButtonClickAsync { get; set; }

		/// <summary>
		/// Poziva se pri pretrazi, sa tekstom pretrage.
		/// </summary>
		[Parameter]
		public EventCallback<string> OnSearchInputAsync { get; set; }

		/// <summary>
		/// Poziva se pri kliku na dugme za dodavanje.
		/// </summary>
		[Parameter]
		public EventCallback OnAddButtonClickAsync { get; set; }
		#endregion

		#region Prikaz
		/// <summary>
		/// The sequence numbers given to the builder must stay fixed literals, because Blazor
		/// compares them between renders to match nodes. A new element needs a new unused number
		/// rather than a renumbering of the others.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// The outer paper uses d-flex, so each child paper becomes a flex item whose position
			// comes from its order class, not from where it sits in this method.
			builder.OpenComponent<MudPaper>(0);
			builder.AddAttribute(1, "Class", "d-flex py-2 px-0");
			builder.AddAttribute(2, "Elevation", 0);
			builder.AddAttribute(3, "ChildContent", (RenderFragment)(toolbar =>
			{
				toolbar.OpenComponent<MudPaper>(4);
				toolbar.AddAttribute(5, "Class", "flex-grow-0 flex-shrink-0 align-self-center mx-0 order-1");
				toolbar.AddAttribute(6, "Elevation", 0);
				toolbar.AddAttribute(7, "ChildContent", (RenderFragment)(titlePaper =>
				{
					titlePaper.OpenComponent<MudText>(8);
					titlePaper.AddAttribute(9, "Typo", Typo.h6);
					titlePaper.AddAttribute(10, "ChildContent", (RenderFragment)(titleContent =>
					{
						titleContent.AddContent(11, Title);
					}));
					titlePaper.CloseComponent();
				}));
				toolbar.CloseComponent();

				toolbar.OpenComponent<MudPaper>(13);
				toolbar.AddAttribute(14, "Class", "flex-grow-0 flex-shrink-0 align-self-center ml-1 order-2");
				toolbar.AddAttribute(15, "Elevation", 0);
				toolbar.AddAttribute(16, "ChildContent", (RenderFragment)(refreshPaper =>
				{
					refreshPaper.OpenComponent<MudTooltip>(17);
					refreshPaper.AddAttribute(18, "Text", "Osvježi listu");
					refreshPaper.AddAttribute(19, "ChildContent", (RenderFragment)(tooltipContent =>
					{
						tooltipContent.OpenComponent<MudIconButton>(20);
						tooltipContent.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RefreshButtonClick));
						tooltipContent.AddAttribute(22, "Size", Size.Medium);
						tooltipContent.AddAttribute(23, "IconSize", "Size.Medium");
						tooltipContent.AddAttribute(24, "Icon", Icons.Material.Outlined.Refresh);
						tooltipContent.AddAttribute(25, "Color", Color.Primary);
						tooltipContent.CloseComponent();
					}));
					refreshPaper.CloseComponent();
				}));
				toolbar.CloseComponent();

				toolbar.OpenComponent<MudPaper>(27);
				toolbar.AddAttribute(28, "Class", "flex-grow-0 flex-shrink-0 align-self-center mx-0 order-3");
				toolbar.AddAttribute(29, "Elevation", 0);
				toolbar.AddAttribute(30, "ChildContent", (RenderFragment)(addPaper =>
				{
					addPaper.OpenComponent<MudTooltip>(31);
					addPaper.AddAttribute(32, "Text", "Dodaj");
					addPaper.AddAttribute(33, "ChildContent", (RenderFragment)(tooltipContent =>
					{
						tooltipContent.OpenComponent<MudIconButton>(34);
						tooltipContent.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddButtonClick));
						tooltipContent.AddAttribute(36, "Size", Size.Medium);
						tooltipContent.AddAttribute(37, "Icon", Icons.Material.Outlined.Add);
						tooltipContent.AddAttribute(38, "Color", Color.Primary);
						tooltipContent.CloseComponent();
					}));
					addPaper.CloseComponent();
				}));
				toolbar.CloseComponent();

				// This paper has no content, but flex-grow-1 makes it take up the spare width,
				// which pushes the search field to the right edge.
				toolbar.OpenComponent<MudPaper>(40);
				toolbar.AddAttribute(41, "Class", "flex-grow-1 flex-shrink-0 pa-0 mx-0 order-5");
				toolbar.AddAttribute(42, "Elevation", 0);
				toolbar.CloseComponent();

				toolbar.OpenComponent<MudPaper>(44);
				toolbar.AddAttribute(45, "Class", "flex-grow-0 flex-shrink-1 pa-2 mx-2 order-6");
				toolbar.AddAttribute(46, "Elevation", 0);
				toolbar.AddAttribute(47, "ChildContent", (RenderFragment)(searchPaper =>
				{
					// With Immediate, the field writes each edit into searchString through
					// ValueChanged instead of waiting for blur, so Enter and the search icon read
					// the text just typed.
					searchPaper.OpenComponent<MudTextField<string>>(48);
					searchPaper.AddAttribute(49, "Immediate", true);
					searchPaper.AddAttribute(50, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, KeyWasPressed));
					searchPaper.AddAttribute(51, "Clearable", true);
					searchPaper.AddAttribute(52, "Placeholder", "Traži");
					searchPaper.AddAttribute(53, "Adornment", Adornment.End);
					searchPaper.AddAttribute(54, "AdornmentIcon", Icons.Material.Filled.Search);
					searchPaper.AddAttribute(55, "AdornmentColor", Color.Primary);
					searchPaper.AddAttribute(56, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSearchInputStart));
					searchPaper.AddAttribute(57, "IconSize", Size.Medium);
					searchPaper.AddAttribute(58, "Class", "mt-0");
					searchPaper.AddAttribute(59, "Variant", Variant.Outlined);
					searchPaper.AddAttribute(60, "Margin", Margin.Dense);
					searchPaper.AddAttribute(61, "Edge", "Edge.End");
					searchPaper.AddAttribute(62, "Style", "max-width: 230px;");
					searchPaper.AddAttribute(63, "Value", searchString);
					// Writing the value back here keeps searchString and the field's Value in step
					// across re-renders; without it the field would reset to the old text.
					searchPaper.AddAttribute(64, "ValueChanged", EventCallback.Factory.Create<string>(this, value => searchString = value));
					searchPaper.CloseComponent();
				}));
				toolbar.CloseComponent();
			}));
			builder.CloseComponent();
		}
		#endregion

		#region Metode
		/// <summary>
		/// Passes the current search text along, so the parent receives the filter that is showing
		/// in the field.
		/// </summary>
		private async Task RefreshButtonClick()
		{
			await OnRefreshButtonClickAsync.InvokeAsync(searchString);
		}

		private async Task AddButtonClick()
		{
			await OnAddButtonClickAsync.InvokeAsync();
		}

		/// <summary>
		/// Both the search icon click and the Enter key come through here, so this one place
		/// decides what the parent receives for a search.
		/// </summary>
		private async Task OnSearchInputStart()
		{
			await OnSearchInputAsync.InvokeAsync(searchString);
		}

		/// <summary>
		/// Only the Enter key starts a search, and other keys just edit the text. For example,
		/// typing "ab" and then pressing Enter calls OnSearchInputAsync once, with "ab".
		/// </summary>
		private async Task KeyWasPressed(KeyboardEventArgs e)
		{
			if (e.Key == "Enter")
			{
				await OnSearchInputStart();
			}
		}
		#endregion
	}
}

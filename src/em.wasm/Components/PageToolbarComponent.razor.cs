/*
 * Renders a 56-pixel-high horizontal toolbar by hand in BuildRenderTree: a left panel with a back
 * button, a middle panel that grows to fill the free width, and a right panel with an icon button.
 * Each button click goes to a private handler, which forwards it to the matching EventCallback
 * parameter set by the parent. The component keeps no state of its own.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace em.wasm.Components
{
	/// <summary>
	/// Klasa koji predstavlja komponentu toolbara za stranice.
	/// </summary>
	public class PageToolbarComponent : ComponentBase
	{
		#region Parametri
		/// <summary>
		/// Poziva se pri kliku na dugme za povratak.
		/// </summary>
		[Parameter]
		public EventCallback OnBackButton { get; set; }

		/// <summary>
		/// Poziva se pri kliku na dugme desnog padajućeg menija.
		/// </summary>
		[Parameter]
		public EventCallback OnRighDrawerButtonClick { get; set; }
		#endregion

		#region Prikaz
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// The sequence numbers must stay the same on every render so Blazor's diffing can
			// match frames. Gaps such as 15 and 19 do no harm.
			builder.OpenComponent<MudPaper>(0);
			builder.AddAttribute(1, "Class", "d-flex ma-0 pa-0");
			builder.AddAttribute(2, "style", "height:56px;");
			builder.AddAttribute(3, "Elevation", 0);
			builder.AddAttribute(4, "ChildContent", (RenderFragment)(toolbar =>
			{
				toolbar.OpenComponent<MudPaper>(5);
				toolbar.AddAttribute(6, "Class", "flex-grow-0 flex-shrink-0 align-self-center mx-0");
				toolbar.AddAttribute(7, "Elevation", 0);
				toolbar.AddAttribute(8, "ChildContent", (RenderFragment)(backPaper =>
				{
					backPaper.OpenComponent<MudButton>(9);
					// Creating the callback with this as the receiver makes the component
					// re-render once the handler's task completes.
					backPaper.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, BackButtonClick));
					backPaper.AddAttribute(11, "StartIcon", Icons.Material.Outlined.ArrowBack);
					backPaper.AddAttribute(12, "Color", Color.Primary);
					backPaper.AddAttribute(13, "ChildContent", (RenderFragment)(buttonContent =>
					{
						buttonContent.AddContent(14, "Vrati se");
					}));
					backPaper.CloseComponent();
				}));
				toolbar.CloseComponent();

				// This empty panel has flex-grow-1, so it takes up the remaining width and pushes
				// the icon button to the right edge.
				toolbar.OpenComponent<MudPaper>(16);
				toolbar.AddAttribute(17, "Class", "flex-grow-1 flex-shrink-0 pa-0 mx-0");
				toolbar.AddAttribute(18, "Elevation", 0);
				toolbar.CloseComponent();

				toolbar.OpenComponent<MudPaper>(20);
				toolbar.AddAttribute(21, "Class", "flex-grow-0 flex-shrink-1 align-self-center pt-0");
				toolbar.AddAttribute(22, "Elevation", 0);
				toolbar.AddAttribute(23, "ChildContent", (RenderFragment)(drawerPaper =>
				{
					drawerPaper.OpenComponent<MudIconButton>(24);
					drawerPaper.AddAttribute(25, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, RighDrawerButtonClick));
					drawerPaper.AddAttribute(26, "Icon", Icons.Material.Outlined.Article);
					drawerPaper.AddAttribute(27, "Color", Color.Primary);
					drawerPaper.CloseComponent();
				}));
				toolbar.CloseComponent();
			}));
			builder.CloseComponent();
		}
		#endregion

		#region Metode
		/// <summary>
		/// Prosljeđuje klik na dugme desnog padajućeg menija.
		/// </summary>
		private async Task RighDrawerButtonClick()
		{
			// An EventCallback that was never assigned completes at once without doing anything,
			// so the parent may leave this parameter unset.
			await OnRighDrawerButtonClick.InvokeAsync();
		}

		/// <summary>
		/// Prosljeđuje klik na dugme za povratak.
		/// </summary>
		private async Task BackButtonClick()
		{
			// Awaiting the parent's callback lets any exception it throws come back through this
			// handler.
			await OnBackButton.InvokeAsync();
		}
		#endregion
	}
}

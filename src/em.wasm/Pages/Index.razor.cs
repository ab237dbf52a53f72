/*
 * Renders the root page as a dashboard for authenticated users by hand-building the Blazor render
 * tree rather than using markup. BuildRenderTree wraps everything in an AuthorizeView. Its
 * authorized branch calls BuildDashboard, which lays out a MudBlazor grid through
 * BuildDashboardItems. The grid cells are filled by BuildChartPaper, BuildEmptyPaper and the
 * BuildInfoCard fragments, and BuildNotes supplies static notes inside each card. The only state
 * that changes is selectedIndex, which the bar chart reads and writes back through its change
 * callback.
 */
#pragma warning disable 1591

namespace em.wasm.Pages
{
	using System;
	using System.Collections.Generic;
	using Microsoft.AspNetCore.Components;
	using Microsoft.AspNetCore.Components.Authorization;
	using Microsoft.AspNetCore.Components.Rendering;
	using em.wasm.Services;
	using MudBlazor;
	using MudBlazor.Extensions;

	[Route("/")]
	public class Index : ComponentBase
	{
		[Inject] private AppNavigation navigationManager { get; set; } = default!;

		/// <summary>
		/// Holds the chart's selected bar; -1 means no bar is selected. It is written only by the
		/// chart's SelectedIndexChanged callback.
		/// </summary>
		int selectedIndex = -1;

		/// <summary>
		/// Supplies the three bar series for the chart. Each has nine values, one for each entry in
		/// XAxisLabels, so the arrays and the labels must grow or shrink together.
		/// </summary>
		public List<ChartSeries> Series = new List<ChartSeries>()
		{
			new ChartSeries() { Name = "Prihod", Data = new double[] { 40, 20, 25, 27, 46, 60, 48,  80, 15 } },
			new ChartSeries() { Name = "Rashod roba", Data = new double[] { 19, 24, 35, 13, 28,15, 13,16,31 } },
			new ChartSeries() { Name = "Rashod ostalo", Data = new double[] { 8, 6, 11, 13, 4,16, 10, 16, 18 } },
		};

		public string[] XAxisLabels = { "1.mj.", "2.mj.", "3.mj.", "4.mj.", "5.mj.", "6.mj.", "7.mj.", "8.mj.", "9.mj." };

		/// <summary>
		/// Sequence numbers only need to be unique and ascending within one builder. Each nested
		/// RenderFragment starts its own count, which is why helpers such as BuildEmptyPaper can
		/// reuse 0 to 3 at every call site.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<AuthorizeView>(0);
			// The authentication state is ignored, and the BuildDashboard method group is
			// converted to a RenderFragment.
			builder.AddAttribute(1, "Authorized", new RenderFragment<AuthenticationState>(context => BuildDashboard));
			// This fragment emits no content. When AuthorizeView renders it for an unauthenticated
			// user, it calls NavigateTo with the homepage route instead.
			builder.AddAttribute(185, "NotAuthorized", new RenderFragment<AuthenticationState>(context => content => navigationManager.NavigateTo("/homepage/index")));
			builder.AddAttribute(186, "Authorizing", new RenderFragment(content => content.AddMarkupContent(187, "<h3>Autorizacija je u tijeku ... </h3>")));
			builder.CloseComponent();
		}

		/// <summary>
		/// Produces a MudContainer with MaxWidth.False, so the container has no width cap, and puts
		/// a single MudGrid inside it that holds all the dashboard cells.
		/// </summary>
		private void BuildDashboard(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudContainer>(2);
			builder.AddAttribute(3, "Class", "mt-6 px-8");
			builder.AddAttribute(4, "MaxWidth", MaxWidth.False);
			builder.AddAttribute(5, "ChildContent", new RenderFragment(grid =>
			{
				grid.OpenComponent<MudGrid>(6);
				grid.AddAttribute(7, "ChildContent", new RenderFragment(BuildDashboardItems));
				grid.CloseComponent();
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// Each MudItem takes spans from a 12-column grid per breakpoint. The first two cells are 8
		/// + 4 at xl and 6 + 6 at md. The next two are 6 + 6 from sm upward. The last three are 4 +
		/// 4 + 4 at md, so each row sums to 12.
		/// </summary>
		private void BuildDashboardItems(RenderTreeBuilder items)
		{
			items.OpenComponent<MudItem>(8);
			items.AddAttribute(9, "xs", 12);
			items.AddAttribute(10, "sm", 12);
			items.AddAttribute(11, "md", 6);
			items.AddAttribute(12, "xl", 8);
			items.AddAttribute(13, "ChildContent", new RenderFragment(BuildChartPaper));
			items.CloseComponent();
			// These whitespace-only markup frames only keep spacing between the grid items and do
			// not change the layout.
			items.AddMarkupContent(27, "\r\n\t\t\t\t");

			items.OpenComponent<MudItem>(28);
			items.AddAttribute(29, "xs", 12);
			items.AddAttribute(30, "sm", 12);
			items.AddAttribute(31, "md", 6);
			items.AddAttribute(32, "xl", 4);
			items.AddAttribute(33, "ChildContent", new RenderFragment(BuildEmptyPaper));
			items.CloseComponent();
			items.AddMarkupContent(38, "\r\n\r\n\t\t\t\t");

			items.OpenComponent<MudItem>(39);
			items.AddAttribute(40, "xs", 12);
			items.AddAttribute(41, "sm", 6);
			// This cell nests its own MudGrid so that one info card and one empty paper stack
			// vertically within half the row width.
			items.AddAttribute(42, "ChildContent", new RenderFragment(column =>
			{
				column.OpenComponent<MudGrid>(43);
				column.AddAttribute(44, "ChildContent", new RenderFragment(nested =>
				{
					nested.OpenComponent<MudItem>(45);
					nested.AddAttribute(46, "xs", 12);
					// The card gets a fixed 400px height, and its scroll section is capped at
					// 280px, so longer content scrolls inside the section.
					nested.AddAttribute(47, "ChildContent", BuildInfoCard("height: 400px;", "unique_id_scroll_section1", "height:280px;overflow: auto;", Color.Primary));
					nested.CloseComponent();
					nested.AddMarkupContent(95, "\r\n\t\t\t\t\t\t");
					nested.OpenComponent<MudItem>(96);
					nested.AddAttribute(97, "xs", 12);
					nested.AddAttribute(98, "ChildContent", new RenderFragment(BuildEmptyPaper));
					nested.CloseComponent();
				}));
				column.CloseComponent();
			}));
			items.CloseComponent();
			items.AddMarkupContent(103, "\r\n\r\n\t\t\t\t");

			items.OpenComponent<MudItem>(104);
			items.AddAttribute(105, "xs", 12);
			items.AddAttribute(106, "sm", 6);
			// This card fills its cell's height, and its scroll section takes the full card
			// height. It uses a different section id from the first card.
			items.AddAttribute(107, "ChildContent", BuildInfoCard("height: 100%", "unique_id_scroll_section2", "height:100%;overflow: auto;", Color.Success));
			items.CloseComponent();
			items.AddMarkupContent(155, "\r\n\t\t\t\t");

			items.OpenComponent<MudItem>(156);
			items.AddAttribute(157, "xs", 12);
			items.AddAttribute(158, "sm", 6);
			items.AddAttribute(159, "md", 4);
			items.AddAttribute(160, "ChildContent", new RenderFragment(BuildEmptyPaper));
			items.CloseComponent();
			items.AddMarkupContent(165, "\r\n\t\t\t\t");

			items.OpenComponent<MudItem>(166);
			items.AddAttribute(167, "xs", 12);
			items.AddAttribute(168, "sm", 6);
			items.AddAttribute(169, "md", 4);
			items.AddAttribute(170, "ChildContent", new RenderFragment(BuildEmptyPaper));
			items.CloseComponent();
			items.AddMarkupContent(175, "\r\n\t\t\t\t");

			items.OpenComponent<MudItem>(176);
			items.AddAttribute(177, "xs", 12);
			items.AddAttribute(178, "sm", 12);
			items.AddAttribute(179, "md", 4);
			items.AddAttribute(180, "ChildContent", new RenderFragment(BuildEmptyPaper));
			items.CloseComponent();
		}

		/// <summary>
		/// Binds the chart both ways. SelectedIndex passes the current value down, and the callback
		/// stores the new value. Because the EventCallback is created with this component as
		/// receiver, the component re-renders after the assignment.
		/// </summary>
		private void BuildChartPaper(RenderTreeBuilder paper)
		{
			paper.OpenComponent<MudPaper>(14);
			paper.AddAttribute(15, "Elevation", 2);
			paper.AddAttribute(16, "Class", "pa-4");
			paper.AddAttribute(17, "Style", "height: 400px;");
			paper.AddAttribute(18, "ChildContent", new RenderFragment(chart =>
			{
				chart.OpenComponent<MudChart>(19);
				chart.AddAttribute(20, "ChartType", ChartType.Bar);
				chart.AddAttribute(21, "ChartSeries", Series);
				chart.AddAttribute(22, "XAxisLabels", XAxisLabels);
				chart.AddAttribute(23, "Width", "100%");
				chart.AddAttribute(24, "Height", "300px");
				chart.AddAttribute(25, "SelectedIndex", selectedIndex);
				chart.AddAttribute(26, "SelectedIndexChanged", EventCallback.Factory.Create<int>(this, value => selectedIndex = value));
				chart.CloseComponent();
			}));
			paper.CloseComponent();
		}

		/// <summary>
		/// Draws a 400px-high elevated MudPaper with no child content, and is reused for every
		/// empty cell. It is static because it uses no instance state.
		/// </summary>
		private static void BuildEmptyPaper(RenderTreeBuilder paper)
		{
			paper.OpenComponent<MudPaper>(0);
			paper.AddAttribute(1, "Elevation", 2);
			paper.AddAttribute(2, "Class", "pa-4");
			paper.AddAttribute(3, "Style", "height: 400px;");
			paper.CloseComponent();
		}

		/// <summary>
		/// Returns a closure that captures the four arguments, so each call produces an independent
		/// card. sectionId is used both as the scrollable div's id and, with a leading "#", as the
		/// MudScrollToTop selector. Cards on the same page therefore need distinct ids, or the
		/// button would watch the wrong element.
		/// </summary>
		private static RenderFragment BuildInfoCard(string cardStyle, string sectionId, string sectionStyle, Color fabColor) => card =>
		{
			card.OpenComponent<MudCard>(0);
			card.AddAttribute(1, "Elevation", 2);
			card.AddAttribute(2, "Class", "pa-4");
			card.AddAttribute(3, "Style", cardStyle);
			// The header comes first, with a title and a settings icon button. Then comes a div
			// whose attributes must be added right after OpenElement and before any child frame.
			card.AddAttribute(4, "ChildContent", new RenderFragment(content =>
			{
				content.OpenComponent<MudCardHeader>(5);
				content.AddAttribute(6, "CardHeaderContent", new RenderFragment(header =>
				{
					header.OpenComponent<MudText>(7);
					header.AddAttribute(8, "Typo", Typo.h6);
					header.AddAttribute(9, "ChildContent", new RenderFragment(text => text.AddContent(10, "e-Mozak manager")));
					header.CloseComponent();
				}));
				content.AddAttribute(11, "CardHeaderActions", new RenderFragment(actions =>
				{
					actions.OpenComponent<MudIconButton>(12);
					actions.AddAttribute(13, "Icon", Icons.Material.Filled.Settings);
					actions.AddAttribute(14, "Color", Color.Default);
					actions.CloseComponent();
				}));
				content.CloseComponent();
				content.AddMarkupContent(15, "\r\n\r\n\t\t\t\t\t\t\t\t");
				content.OpenElement(16, "div");
				content.AddAttribute(17, "id", sectionId);
				content.AddAttribute(18, "class", "pa-2 ma-2");
				content.AddAttribute(19, "style", sectionStyle);
				content.OpenComponent<MudCardContent>(20);
				content.AddAttribute(21, "ChildContent", new RenderFragment(body =>
				{
					body.OpenComponent<MudText>(22);
					body.AddAttribute(23, "ChildContent", new RenderFragment(text => text.AddContent(24, "e-Mozak manager je WEB aplikacija za upravljanje e-Mozak oblakom")));
					body.CloseComponent();
					body.AddMarkupContent(25, "\r\n\t\t\t\t\t\t\t\t\t\t");
					body.OpenComponent<MudText>(26);
					body.AddAttribute(27, "Typo", Typo.button);
					body.AddAttribute(28, "ChildContent", new RenderFragment(BuildNotes));
					body.CloseComponent();
					body.AddMarkupContent(29, "\r\n\r\n\t\t\t\t\t\t\t\t\t\t\t");
					// Makes the scroll-to-top button track scrolling of the card's own div instead
					// of the window. Per TopOffset, it becomes visible once that div scrolls past
					// 50 pixels.
					body.OpenComponent<MudScrollToTop>(30);
					body.AddAttribute(31, "Class", "mr-8 mb-4");
					body.AddAttribute(32, "TopOffset", 50);
					body.AddAttribute(33, "Selector", "#" + sectionId);
					body.AddAttribute(34, "VisibleCssClass", "visible apsolute");
					body.AddAttribute(35, "HiddenCssClass", "invisible apsolute");
					body.AddAttribute(36, "ChildContent", new RenderFragment(fab =>
					{
						fab.OpenComponent<MudFab>(37);
						fab.AddAttribute(38, "Size", Size.Medium);
						fab.AddAttribute(39, "Variant", Variant.Filled);
						fab.AddAttribute(40, "StartIcon", Icons.Material.Filled.ArrowUpward);
						// fabColor is the only visual difference between the two cards' scroll
						// buttons.
						fab.AddAttribute(41, "Color", fabColor);
						fab.CloseComponent();
					}));
					body.CloseComponent();
				}));
				// The component is closed before the element because frames must close in reverse
				// order of opening: MudCardContent sits inside the div.
				content.CloseComponent();
				content.CloseElement();
			}));
			card.CloseComponent();
		};

		/// <summary>
		/// Emits fixed HTML as raw markup frames. The HTML is not encoded, so any edit must remain
		/// well-formed markup.
		/// </summary>
		private static void BuildNotes(RenderTreeBuilder notes)
		{
			notes.AddMarkupContent(0, "<br>\r\n\r\n\t\t\t\t\t\t\t\t\t\t\t");
			notes.AddMarkupContent(1, "<p><b>Ideje i podsjetnici :</b></p>\r\n\t\t\t\t\t\t\t\t\t\t\t");
			notes.AddMarkupContent(2, "<ul style=\"font-size: 13px;\"><li style=\"margin-top:10px;\"><b>14.04.2021.</b> <br>\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t- Varijacije proizvoda :<br>\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t--- posebni porez na motorna vozila:<br>\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t--- Poseban postupak oporezivanja marže - Obračunava se PDV na razliku izmedju nabavne cijene i prodajne <br>\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t--- Bezvrijedonosni proizvoda - vodi se na stanju a nema vrijednot<br>\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t--- Prodaja ispod nabavne cijene - obračunava se PDV na \"Nabavnu cijenu\" a ne na \"Prodajnu bez PDVa\"<br>\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t--- Planirane nabavne cijene - otvoriti i nabavni cjenik\"<br></li></ul>\r\n\r\n\t\t\t\t\t\t\t\t\t\t\t<br>\r\n\r\n\t\t\t\t\t\t\t\t\t\t\t");
			notes.AddMarkupContent(3, "<p><b>Povijest :</b></p>\r\n\t\t\t\t\t\t\t\t\t\t\t");
			notes.AddMarkupContent(4, "<ul style=\"font-size: 13px;\"><li style=\"margin-top:10px;\"><b>20.05.2021. (1.00) </b> <br>\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t- WASM : MUD Blazor integracija\" <br></li>\r\n\r\n\t\t\t\t\t\t\t\t\t\t\t\t<li style=\"margin-top:10px;\"><b>27.03.2021. (1.00) </b> <br>\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t- WASM : postavljanje ljušture aplikacija\" <br></li></ul>");
		}
	}
}

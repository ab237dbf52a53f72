/*
 * Renders page buttons for a paged list from the Metadata parameter: a previous arrow, the page
 * numbers within Spread of the current page, and a next arrow. The link list is rebuilt in
 * OnParametersSet each time the parent passes parameters, and BuildRenderTree draws one MudFab per
 * link. Clicking a link updates MetaData.CurrentPage and raises SelectedPage with the chosen
 * number so the parent can load that page.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using em.wasm.Models;
using em.wasm.Services;

#pragma warning disable 1591

namespace em.wasm.Components
{
    public class Pagination : ComponentBase
    {
        [Parameter] public Metadata MetaData { get; set; }
        [Parameter] public int Spread { get; set; }
        [Parameter] public EventCallback<int> SelectedPage { get; set; }
        [Inject] private IMessagingService _MessagingService { get; set; }

        private List<PagingLink> _links;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // With one page or none, nothing is drawn at all; CreatePaginationLinks also leaves
            // the link list empty in that case.
            if (MetaData.TotalPages <= 1)
            {
                return;
            }

            builder.OpenComponent<MudContainer>(0);
            builder.AddAttribute(1, "Class", "my-4");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(container =>
            {
                container.OpenComponent<MudPaper>(3);
                container.AddAttribute(4, "Class", "d-flex");
                container.AddAttribute(5, "Elevation", 0);
                container.AddAttribute(6, "ChildContent", (RenderFragment)(paper =>
                {
                    foreach (var link in _links)
                    {
                        paper.OpenComponent<MudFab>(7);
                        // The arrows are enabled from HasPrevious and HasNext, number links are
                        // always enabled, and the active page is drawn filled in the primary
                        // colour.
                        paper.AddAttribute(8, "Disabled", !link.Enabled);
                        paper.AddAttribute(9, "Variant", link.Active ? Variant.Filled : Variant.Text);
                        paper.AddAttribute(10, "Size", Size.Small);
                        paper.AddAttribute(11, "onclick",
                            EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSelectedPageAsync(link)));
                        paper.AddAttribute(12, "Style", "margin-left: 4px; box-shadow: none;");
                        paper.AddAttribute(13, "Color", link.Active ? Color.Primary : Color.Default);
                        paper.AddAttribute(14, "Label", link.Text);
                        paper.CloseComponent();
                    }
                }));
                container.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override void OnParametersSet()
        {
            CreatePaginationLinks();
        }

        /// <summary>
        /// Define look and behavior off list of links.
        /// List of paging links is defined by total number of pages.
        /// </summary>
        private void CreatePaginationLinks()
        {
            _links = new List<PagingLink>();

            if (MetaData.TotalPages <= 1)
            {
                return;
            }

            // insert previous link <
            _links.Add(new PagingLink(MetaData.CurrentPage - 1, MetaData.HasPrevious, "<"));

            for (int i = 1; i <= MetaData.TotalPages; i++)
            {
                // Example: TotalPages 10, CurrentPage 5, Spread 2 gives "<", 3, 4, 5, 6, 7, ">"
                // with 5 active. On page 1 the window is -1 to 3, so only pages 1 to 3 appear.
                if (i >= MetaData.CurrentPage - Spread && i <= MetaData.CurrentPage + Spread)
                {
                    _links.Add(new PagingLink(i, true, i.ToString()) { Active = MetaData.CurrentPage == i });
                }
            }
            // insert next link >
            _links.Add(new PagingLink(MetaData.CurrentPage + 1, MetaData.HasNext, ">"));
        }

        /// <summary>
        /// On selected page navigate to selected page.
        /// </summary>
        /// <param name="link">PagingLink object</param>
        private async Task OnSelectedPageAsync(PagingLink link)
        {
            // Clicking the current page or a disabled arrow does nothing, so it cannot trigger a
            // repeat load of the same page.
            if (link.Page == MetaData.CurrentPage || !link.Enabled)
            {
                return;
            }

            // CurrentPage is updated on the MetaData parameter before the parent is notified, and
            // the parent receives only the page number.
            MetaData.CurrentPage = link.Page;
            await SelectedPage.InvokeAsync(link.Page);
        }
    }
}

/*
 * Lists basic products in a paged, searchable MudBlazor table backed by the injected product
 * store. On initialization it subscribes to three store events, and Dispose removes the same three
 * handlers, so the two sets must stay matched. It then either reuses the list the store already
 * holds or requests a page. Toolbar search and refresh, and page choices from the Pagination
 * child, all go through PrimiListu, which fills the paging parameters and asks the store for data.
 * The store's loading event switches a spinner on and off, and a row click records the product id
 * and navigates to its detail route.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MudBlazor;
using em.wasm.Models;
using em.wasm.Services;
using Microsoft.AspNetCore.Components.Authorization;
using em.wasm.Models.Sifrarnici;

#pragma warning disable 1591

namespace em.wasm.Components
{
    [Authorize]
    public class OsnovniProizvodiListComponent : ComponentBase, IDisposable
    {
        [Inject] private AppNavigation AppNavigation { get; set; }
        [Inject] private IOsnovniProizvodStore OsnovniProizvodStore { get; set; }

        /// <summary>
        /// Paging information handed to the Pagination child; it is replaced by the store's
        /// metadata whenever the list changes.
        /// </summary>
        public Metadata Metadata { get; set; } = new Metadata();
        /// <summary>
        /// Kept across requests so PrimiListu can compare the previous search string with the new
        /// one and keep the current page number between fetches.
        /// </summary>
        private PagingParameters _pagingParameters = new PagingParameters();
        /// <summary>
        /// Set only by OnStoreLoadingChange, and only for list loads; while true, a spinner
        /// replaces the table and pager.
        /// </summary>
        public bool IsLoadingNow { get; set; }

        [Parameter] public int PageSize { get; set; } = 25;
        string searchString = string.Empty;

        /// <summary>
        /// Id of the highlighted row. It is taken from the store's current detail item, or set from
        /// a row click just before navigating.
        /// </summary>
        [Parameter] public Guid OsnovniProizvodId { get; set; } = Guid.Empty;

        private List<OsnovniProizvodResponse> osnovniProizvodi { get; set; }
        private bool multiselect = false;
        /// <summary>
        /// When true, the whole view becomes an error paragraph showing porukaGreske; PrimiListu
        /// clears it at the start of every attempt.
        /// </summary>
        private bool loadFailed;
        string porukaGreske;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed per source position so Blazor's diff can match frames
            // between renders. Three states are drawn: error text, spinner, or table plus pager.
            if (!loadFailed)
            {
                if (IsLoadingNow)
                {
                    builder.OpenElement(0, "div");
                    builder.AddAttribute(1, "Class", "d-flex justify-center py-2 px-1 mt-6");
                    builder.AddAttribute(2, "Style", "height:350px;");
                    builder.OpenComponent<MudProgressCircular>(3);
                    builder.AddAttribute(4, "Class", "align-self-center");
                    builder.AddAttribute(5, "Color", Color.Primary);
                    builder.AddAttribute(6, "Style", "height:70px;width:70px;");
                    builder.AddAttribute(7, "Indeterminate", true);
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenComponent<MudTable<OsnovniProizvodResponse>>(8);
                    // Bound to osnovniProizvodi, which is either the store's list or an empty list
                    // while the first fetch runs.
                    builder.AddAttribute(9, "Items", osnovniProizvodi);
                    builder.AddAttribute(10, "OnRowClick",
                        EventCallback.Factory.Create<TableRowClickEventArgs<OsnovniProizvodResponse>>(this, KliknutoNaRowUListiAsync));
                    builder.AddAttribute(11, "MultiSelection", multiselect);
                    builder.AddAttribute(12, "FixedHeader", true);
                    builder.AddAttribute(13, "Dense", true);
                    builder.AddAttribute(14, "Hover", true);
                    builder.AddAttribute(15, "Bordered", false);
                    builder.AddAttribute(16, "Striped", false);
                    builder.AddAttribute(17, "Elevation", 0);
                    builder.AddAttribute(18, "Breakpoint", Breakpoint.None);
                    builder.AddAttribute(19, "ToolBarContent", (RenderFragment)(toolbar =>
                    {
                        toolbar.OpenComponent<MudItem>(20);
                        toolbar.AddAttribute(21, "xs", 12);
                        toolbar.AddAttribute(22, "md", 12);
                        toolbar.AddAttribute(23, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<ListToolbarComponent>(24);
                            item.AddAttribute(25, "Title", "Osnovni proizvodi");
                            item.AddAttribute(26, "OnRefreshButtonClickAsync",
                                EventCallback.Factory.Create<string>(this, SearchOrRefreshListAsync));
                            item.AddAttribute(27, "OnAddButtonClickAsync",
                                EventCallback.Factory.Create(this, DodajProizvod));
                            item.AddAttribute(28, "OnSearchInputAsync",
                                EventCallback.Factory.Create<string>(this, SearchOrRefreshListAsync));
                            item.CloseComponent();
                        }));
                        toolbar.CloseComponent();
                    }));
                    builder.AddAttribute(29, "HeaderContent", (RenderFragment)(header =>
                    {
                        header.OpenComponent<MudTh>(30);
                        header.AddAttribute(31, "ChildContent", (RenderFragment)(th => th.AddContent(32, "Fotka")));
                        header.CloseComponent();
                        header.OpenComponent<MudTh>(34);
                        header.AddAttribute(35, "ChildContent", (RenderFragment)(th => th.AddContent(36, "Naziv")));
                        header.CloseComponent();
                        header.OpenComponent<MudTh>(38);
                        header.AddAttribute(39, "ChildContent", (RenderFragment)(th => th.AddMarkupContent(40, "Kataloški broj")));
                        header.CloseComponent();
                    }));
                    builder.AddAttribute(41, "RowTemplate", (RenderFragment<OsnovniProizvodResponse>)(context => row =>
                    {
                        // Marks the product whose Id equals OsnovniProizvodId. The class is set on
                        // each of the three cells, so the whole row shows the em-current-row
                        // style.
                        string rowClass = OsnovniProizvodId == context.Id ? "em-current-row" : "";

                        row.OpenComponent<MudTd>(42);
                        row.AddAttribute(43, "DataLabel", "Fotka");
                        row.AddAttribute(44, "Style", "width: 1rem;");
                        row.AddAttribute(45, "Class", rowClass);
                        row.AddAttribute(46, "ChildContent", (RenderFragment)(td =>
                        {
                            td.OpenComponent<MudAvatar>(47);
                            td.AddAttribute(48, "Rounded", false);
                            td.AddAttribute(49, "Color", Color.Primary);
                            td.AddAttribute(50, "Variant", Variant.Outlined);
                            // The avatar shows the first character of the product name in the
                            // Fotka column.
                            td.AddAttribute(51, "ChildContent", (RenderFragment)(avatar => avatar.AddContent(52, context.Naziv.Substring(0, 1))));
                            td.CloseComponent();
                        }));
                        row.CloseComponent();

                        row.OpenComponent<MudTd>(54);
                        row.AddAttribute(55, "DataLabel", "Naziv osnovnog proizvoda");
                        row.AddAttribute(56, "Class", rowClass);
                        row.AddAttribute(57, "ChildContent", (RenderFragment)(td => td.AddContent(58, context.Naziv)));
                        row.CloseComponent();

                        row.OpenComponent<MudTd>(60);
                        row.AddAttribute(61, "DataLabel", "Kataloški broj");
                        row.AddAttribute(62, "Class", rowClass);
                        row.AddAttribute(63, "ChildContent", (RenderFragment)(td => td.AddContent(64, context.KataloskiBroj)));
                        row.CloseComponent();
                    }));
                    builder.CloseComponent();

                    // Receives the current Metadata and reports the chosen page number back
                    // through OnSelectedPage.
                    builder.OpenComponent<Pagination>(65);
                    builder.AddAttribute(66, "MetaData", Metadata);
                    builder.AddAttribute(67, "Spread", 2);
                    builder.AddAttribute(68, "SelectedPage", EventCallback.Factory.Create<int>(this, OnSelectedPage));
                    builder.CloseComponent();
                }

                // Sits outside the loading branch, so the scroll-to-top button is present whether
                // the spinner or the table is showing.
                builder.OpenComponent<MudScrollToTop>(69);
                builder.AddAttribute(70, "Class", "mr-8 mb-4");
                builder.AddAttribute(71, "TopOffset", 20);
                builder.AddAttribute(72, "ChildContent", (RenderFragment)(scroll =>
                {
                    scroll.OpenComponent<MudFab>(73);
                    scroll.AddAttribute(74, "Size", Size.Medium);
                    scroll.AddAttribute(75, "Variant", Variant.Filled);
                    scroll.AddAttribute(76, "StartIcon", Icons.Material.Filled.ArrowUpward);
                    scroll.AddAttribute(77, "Color", Color.Primary);
                    scroll.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenElement(78, "p");
                builder.AddMarkupContent(79, "Žao nam je! Došlo je do greške : ");
                builder.AddContent(80, porukaGreske);
                builder.CloseElement();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            // Subscribing before the first fetch ensures that loading and list events raised
            // during that fetch reach this component.
            OsnovniProizvodStore.OnDetailStateChanged += OnDetailStateChanges;
            OsnovniProizvodStore.OnStoreLoadingIndicatorChanged += OnStoreLoadingChange;
            OsnovniProizvodStore.OnListStateChanged += OnListStateChanges;

            // A non-empty store list is reused together with its metadata, with no request. An
            // empty list triggers a fetch, and an empty placeholder is assigned first so the table
            // has items to bind meanwhile.
            if (OsnovniProizvodStore.list.Count > 0)
            {
                osnovniProizvodi = OsnovniProizvodStore.list;
                Metadata = OsnovniProizvodStore.metaData;
            }
            else
            {
                osnovniProizvodi = new List<OsnovniProizvodResponse>();
                await PrimiListu();
            }
            // If the store already holds a detail item, its row is highlighted from the first
            // render on.
            if (OsnovniProizvodStore.detail != null)
            {
                OsnovniProizvodId = OsnovniProizvodStore.detail.Id;
            }
        }

        /// <summary>
        /// Only reassigns the fields and does not request a render itself. The redraw comes from
        /// another path, such as the loading handler's StateHasChanged or the render Blazor
        /// performs after an event callback completes.
        /// </summary>
        public void OnListStateChanges()
        {
            osnovniProizvodi = OsnovniProizvodStore.list;
            Metadata = OsnovniProizvodStore.metaData;
        }
        private void OnDetailStateChanges()
        {
            OsnovniProizvodId = OsnovniProizvodStore.detail.Id;
            StateHasChanged();
        }

        public void Dispose()
        {
            OsnovniProizvodStore.OnStoreLoadingIndicatorChanged -= OnStoreLoadingChange;
            OsnovniProizvodStore.OnListStateChanged -= OnListStateChanges;
            OsnovniProizvodStore.OnDetailStateChanged -= OnDetailStateChanges;
        }

        /// <summary>
        /// Ignores loading changes for any reason other than List, so only list fetches show the
        /// spinner. InvokeAsync runs the render on the component's renderer context, whatever path
        /// raised the event.
        /// </summary>
        private void OnStoreLoadingChange(object sender, LoadingStoreIndicatorData loadingStoreIndicatorData)
        {
            if (loadingStoreIndicatorData.LoadIndicatorReason == LoadIndicatorReason.List)
            {
                IsLoadingNow = loadingStoreIndicatorData.IsLoadingInProgress;
                InvokeAsync(StateHasChanged);
            }

        }

        /// <summary>
        /// Only the page number changes here. The search string stays the same, so PrimiListu keeps
        /// this page instead of resetting to 1.
        /// </summary>
        private async Task OnSelectedPage(int pageNumber)
        {
            _pagingParameters.PageNumber = pageNumber;
            await PrimiListu();
        }

        private async Task PrimiListu()
        {
            try
            {
                // A changed search resets paging. For example, on page 4 with an empty filter,
                // searching "ab" sends PageNumber 1 with SearchString "ab", while a later page
                // click keeps "ab" and the chosen page.
                if (_pagingParameters.SearchString != searchString)
                {
                    _pagingParameters.PageNumber = 1;
                }
                _pagingParameters.SearchString = searchString;
                // Re-read on every call, so a new PageSize parameter applies from the next fetch.
                _pagingParameters.PageSize = PageSize;
                loadFailed = false;
                // Nothing is returned here; the data reaches this component through the store's
                // list and metadata, which OnListStateChanges reads.
                await OsnovniProizvodStore.GetPagingList(_pagingParameters);
            }
            catch (Exception ex)
            {
                // Any exception from the fetch switches the view to the error paragraph with the
                // exception's message; no retry follows.
                loadFailed = true;
                porukaGreske = ex.Message;
            }
        }
        private async Task SearchOrRefreshListAsync(string stringKojiSeTrazi)
        {
            // Stored before fetching so that PrimiListu sees the difference from the last search
            // and resets to page 1.
            searchString = stringKojiSeTrazi;
            await PrimiListu();
        }

        void DodajProizvod()
        {
            AppNavigation.NavigateTo($"osnovniproizvodiadd/");
        }

        private void IzmjeniOsnovniProizvod(Guid id)
        {
            AppNavigation.NavigateTo($"osnovniproizvodieditpage/{id}");
        }

        void KliknutoNaStavku(Guid id)
        {
            OsnovniProizvodId = id;
            AppNavigation.NavigateTo($"osnovniproizvodi/{id}");
        }
        void KliknutoNaRowUListiAsync(TableRowClickEventArgs<OsnovniProizvodResponse> eArg)
        {
            // Uses the clicked row's item both for the highlight and for the detail route, e.g.
            // osnovniproizvodi/{Id}.
            OsnovniProizvodId = eArg.Item.Id;
            AppNavigation.NavigateTo($"osnovniproizvodi/{eArg.Item.Id}");
        }
    }
}

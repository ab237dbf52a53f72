/*
 * Paged, searchable table of product variations, optionally limited to one base product. Loading
 * is requested through ProizvodStore.GetPagingList, but the rows and paging metadata arrive only
 * through the store's OnListStateChanged event. The spinner follows the store's loading-indicator
 * event. Both subscriptions are made in OnInitialized and removed in Dispose. Search, refresh and
 * page selection all go through PrimiListu, which keeps the shared PagingParameters consistent.
 */
using em.wasm.Models;
using em.wasm.Models.Sifrarnici;
using em.wasm.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace em.wasm.Components
{
    /// <summary>
    /// Lista varijacija (proizvoda); s ParentId samo varijacije tog osnovnog proizvoda.
    /// </summary>
    [Authorize]
    public class ProizvodiListComponent : ComponentBase, IDisposable
    {
        [Inject] private AppNavigation AppNavigation { get; set; }
        [Inject] private IProizvodStore ProizvodStore { get; set; }

        /// <summary>
        /// Guid.Empty means all variations. Any other value restricts the list to that base product
        /// and changes the toolbar title.
        /// </summary>
        [Parameter] public Guid ParentId { get; set; } = Guid.Empty;
        [Parameter] public int PageSize { get; set; } = 25;
        /// <summary>
        /// When bound, a row click reports the variation id to the parent instead of navigating.
        /// </summary>
        [Parameter] public EventCallback<Guid> OnProizvodClick { get; set; }

        /// <summary>
        /// OnListStateChanges replaces this as a whole, and it is passed to Pagination, which
        /// builds the page links from it.
        /// </summary>
        public Metadata Metadata { get; set; } = new Metadata();
        private PagingParameters _pagingParameters = new PagingParameters();
        public bool IsLoadingNow { get; set; }
        private string searchString = string.Empty;
        /// <summary>
        /// Null until the first load, so the first OnParametersSetAsync always loads, even when
        /// ParentId is Guid.Empty.
        /// </summary>
        private Guid? ucitaniParentId;
        private List<ProizvodResponse> proizvodi = new();
        private bool loadFailed;
        private string porukaGreske;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // An error takes precedence over the spinner, and the spinner takes precedence over
            // the table.
            if (loadFailed)
            {
                builder.OpenElement(0, "p");
                builder.AddMarkupContent(1, "Žao nam je! Došlo je do greške : ");
                builder.AddContent(2, porukaGreske);
                builder.CloseElement();
                return;
            }
            if (IsLoadingNow)
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "Class", "d-flex justify-center py-2 px-1 mt-6");
                builder.OpenComponent<MudProgressCircular>(5);
                builder.AddAttribute(6, "Color", Color.Primary);
                builder.AddAttribute(7, "Indeterminate", true);
                builder.CloseComponent();
                builder.CloseElement();
                return;
            }

            builder.OpenComponent<MudTable<ProizvodResponse>>(8);
            builder.AddAttribute(9, "Items", proizvodi);
            // Row clicks go to KliknutoNaProizvod, while the edit icon in the Akcije column
            // navigates by itself.
            builder.AddAttribute(10, "OnRowClick", EventCallback.Factory.Create<TableRowClickEventArgs<ProizvodResponse>>(this, eArg => KliknutoNaProizvod(eArg.Item)));
            builder.AddAttribute(11, "Dense", true);
            builder.AddAttribute(12, "Hover", true);
            builder.AddAttribute(13, "Elevation", 0);
            builder.AddAttribute(14, "Breakpoint", Breakpoint.None);
            builder.AddAttribute(15, "ToolBarContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<MudItem>(16);
                toolbar.AddAttribute(17, "xs", 12);
                toolbar.AddAttribute(18, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<ListToolbarComponent>(19);
                    item.AddAttribute(20, "Title", ParentId == Guid.Empty ? "Proizvodi" : "Varijacije proizvoda");
                    item.AddAttribute(21, "OnRefreshButtonClickAsync", EventCallback.Factory.Create<string>(this, SearchOrRefreshListAsync));
                    // Adding passes the current ParentId as the base product and Guid.Empty as the
                    // variation id, which is the value ProizvodAddEditComponent treats as new.
                    item.AddAttribute(22, "OnAddButtonClickAsync", EventCallback.Factory.Create(this, () => UrediProizvod(ParentId, Guid.Empty)));
                    item.AddAttribute(23, "OnSearchInputAsync", EventCallback.Factory.Create<string>(this, SearchOrRefreshListAsync));
                    item.CloseComponent();
                }));
                toolbar.CloseComponent();
            }));
            builder.AddAttribute(24, "HeaderContent", (RenderFragment)(header =>
            {
                foreach (var naslov in new[] { "Naziv", "Šifra", "Jedinica mjere", "Akcije" })
                {
                    header.OpenComponent<MudTh>(25);
                    header.AddAttribute(26, "ChildContent", (RenderFragment)(th => th.AddContent(27, naslov)));
                    header.CloseComponent();
                }
            }));
            builder.AddAttribute(28, "RowTemplate", (RenderFragment<ProizvodResponse>)(context => row =>
            {
                row.OpenComponent<MudTd>(29);
                row.AddAttribute(30, "DataLabel", "Naziv");
                // The displayed name joins the base product name and the variation suffix with a
                // space. Without a base product, it is a leading space followed by the suffix.
                row.AddAttribute(31, "ChildContent", (RenderFragment)(td => td.AddContent(32, $"{context.OsnovniProizvod?.Naziv} {context.NazivProizvodaSufix}")));
                row.CloseComponent();

                row.OpenComponent<MudTd>(33);
                row.AddAttribute(34, "DataLabel", "Šifra");
                row.AddAttribute(35, "ChildContent", (RenderFragment)(td => td.AddContent(36, context.BarcodeOrCode)));
                row.CloseComponent();

                row.OpenComponent<MudTd>(37);
                row.AddAttribute(38, "DataLabel", "Jedinica mjere");
                row.AddAttribute(39, "ChildContent", (RenderFragment)(td => td.AddContent(40, context.JedinicaMjere?.Oznaka)));
                row.CloseComponent();

                row.OpenComponent<MudTd>(41);
                row.AddAttribute(42, "DataLabel", "Akcije");
                row.AddAttribute(43, "ChildContent", (RenderFragment)(td =>
                {
                    td.OpenComponent<MudIcon>(44);
                    td.AddAttribute(45, "Style", "cursor: pointer;");
                    td.AddAttribute(46, "Size", Size.Small);
                    td.AddAttribute(47, "Color", Color.Primary);
                    // Editing uses the row's own base product id, so it works the same way in the
                    // unfiltered list.
                    td.AddAttribute(48, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => UrediProizvod(context.OsnovniProizvodId, context.Id)));
                    td.AddAttribute(49, "Icon", Icons.Material.Outlined.Edit);
                    td.AddAttribute(50, "Title", "Izmjena");
                    td.CloseComponent();
                }));
                row.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<Pagination>(51);
            builder.AddAttribute(52, "MetaData", Metadata);
            builder.AddAttribute(53, "Spread", 2);
            builder.AddAttribute(54, "SelectedPage", EventCallback.Factory.Create<int>(this, OnSelectedPage));
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            ProizvodStore.OnStoreLoadingIndicatorChanged += OnStoreLoadingChange;
            ProizvodStore.OnListStateChanged += OnListStateChanges;
        }

        protected override async Task OnParametersSetAsync()
        {
            //Lista u store-u može biti od drugog osnovnog proizvoda
            if (ucitaniParentId != ParentId)
            {
                ucitaniParentId = ParentId;
                // Guid.Empty is sent as a null ParentId, which is the unfiltered case.
                _pagingParameters.ParentId = ParentId == Guid.Empty ? null : ParentId;
                await PrimiListu();
            }
        }

        public void OnListStateChanges()
        {
            // The store's list and metadata are taken as they are. InvokeAsync is needed because
            // the event may fire outside the renderer's dispatcher.
            proizvodi = ProizvodStore.list;
            Metadata = ProizvodStore.metaData;
            InvokeAsync(StateHasChanged);
        }

        private void OnStoreLoadingChange(object sender, LoadingStoreIndicatorData loadingStoreIndicatorData)
        {
            // Only list loading toggles the spinner; indicator changes for other reasons are
            // ignored.
            if (loadingStoreIndicatorData.LoadIndicatorReason == LoadIndicatorReason.List)
            {
                IsLoadingNow = loadingStoreIndicatorData.IsLoadingInProgress;
                InvokeAsync(StateHasChanged);
            }
        }

        public void Dispose()
        {
            ProizvodStore.OnStoreLoadingIndicatorChanged -= OnStoreLoadingChange;
            ProizvodStore.OnListStateChanged -= OnListStateChanges;
        }

        private async Task OnSelectedPage(int pageNumber)
        {
            // The page number is set before PrimiListu, which keeps it unless the search text has
            // changed.
            _pagingParameters.PageNumber = pageNumber;
            await PrimiListu();
        }

        private async Task PrimiListu()
        {
            try
            {
                // A new search text resets the list to page 1. For example, typing "abc" while on
                // page 3 loads page 1 of the filtered results.
                if (_pagingParameters.SearchString != searchString)
                {
                    _pagingParameters.PageNumber = 1;
                }
                _pagingParameters.SearchString = searchString;
                _pagingParameters.PageSize = PageSize;
                // Clearing the flag first lets a successful retry hide an earlier error.
                loadFailed = false;
                await ProizvodStore.GetPagingList(_pagingParameters);
            }
            catch (Exception ex)
            {
                // Any exception from the store becomes the error paragraph, showing its message
                // instead of passing to the caller.
                loadFailed = true;
                porukaGreske = ex.Message;
            }
        }

        private async Task SearchOrRefreshListAsync(string stringKojiSeTrazi)
        {
            // Refresh and search share this handler. Passing the same text as before keeps the
            // current page, while a different text resets it.
            searchString = stringKojiSeTrazi;
            await PrimiListu();
        }

        private void UrediProizvod(Guid osnovniProizvodId, Guid proizvodId)
        {
            // Both ids go into the route, with Guid.Empty for the variation when adding.
            AppNavigation.NavigateTo($"proizvodaddeditpage/osnovniproizvod/{osnovniProizvodId}/proizvod/{proizvodId}");
        }

        private async Task KliknutoNaProizvod(ProizvodResponse proizvod)
        {
            if (OnProizvodClick.HasDelegate)
            {
                await OnProizvodClick.InvokeAsync(proizvod.Id);
            }
            else
            {
                // Without a bound callback, the row opens its base product's page.
                AppNavigation.NavigateTo($"osnovniproizvodi/{proizvod.OsnovniProizvodId}");
            }
        }
    }
}

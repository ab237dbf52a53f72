/*
 * Renders a paged, searchable MudBlazor table of PoreznaStopaResponse rows, built in code, with
 * the data held in IPoreznaStopaStore. On init the component subscribes to the store's two events.
 * It then reuses the store's list and metadata if it already has rows, and otherwise asks the
 * store for the first page. Search, refresh and page changes all go through PrimiListu, which
 * fills the shared _pagingParameters and calls GetPagingList. New rows arrive only when the store
 * raises OnListStateChanged, and the spinner follows OnStoreLoadingIndicatorChanged. Dispose must
 * remove both handlers again.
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
    [Authorize]
    public class PorezneStopeListComponent : ComponentBase, IDisposable
    {
        /// <summary>
        /// Invoked with the clicked item's Id before navigation to its detail page; with no handler
        /// bound, InvokeAsync simply completes.
        /// </summary>
        [Parameter]
        public EventCallback<Guid> OnItemClick { get; set; }

        /// <summary>
        /// Broj redova koje se prikazuje po jednoj stranici
        /// </summary>
        [Parameter]
        public int PageSize { get; set; } = 25;
        /// <summary>
        /// Mirrors the store's list-loading flag and is set only by OnStoreLoadingChange; while
        /// true, the spinner replaces the table and pagination.
        /// </summary>
        public bool IsLoadingNow { get; set; }

        /// <summary>
        /// Kept across requests so PrimiListu can compare the last sent SearchString with the
        /// current text; PageNumber is written by OnSelectedPage and reset here on a new search.
        /// </summary>
        private PagingParameters _pagingParameters = new PagingParameters();
        /// <summary>
        /// Passed to Pagination; replaced by the store's metaData on init when the store already
        /// has rows, and on every list change.
        /// </summary>
        public Metadata Metadata { get; set; } = new Metadata();
        [Inject]
        private AppNavigation AppNavigation { get; set; }

        [Inject]
        private IPoreznaStopaStore PoreznaStopaStore { get; set; }

        /// <summary>
        /// Latest text from the toolbar; it reaches the request only when PrimiListu copies it into
        /// _pagingParameters.
        /// </summary>
        private string searchString = string.Empty;
        /// <summary>
        /// Set when GetPagingList throws; while true, BuildRenderTree shows only porukaGreske, and
        /// the next PrimiListu clears it before retrying.
        /// </summary>
        private bool loadFailed;
        private string porukaGreske;

        /// <summary>
        /// Refers to the same list object the store holds, not a copy.
        /// </summary>
        private List<PoreznaStopaResponse> listaEntiteta { get; set; }

        /// <summary>
        /// Three exclusive views are checked in order: error, then spinner, then table with
        /// pagination. The sequence numbers are fixed literals in separate ranges per branch, so
        /// Blazor's diff never sees one number stand for two different frames.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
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
                //Indikator učitavanja
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "Class", "d-flex justify-center py-2 px-1 mt-6");
                builder.OpenComponent<MudProgressCircular>(5);
                builder.AddAttribute(6, "Color", Color.Primary);
                builder.AddAttribute(7, "Indeterminate", true);
                builder.CloseComponent();
                builder.CloseElement();
                return;
            }
            builder.OpenComponent<MudTable<PoreznaStopaResponse>>(8);
            builder.AddAttribute(9, "Items", listaEntiteta);
            // A row click hands that row's Id to KliknutiNaEnitetUlisti, which notifies the parent
            // and opens the detail page.
            builder.AddAttribute(10, "OnRowClick", EventCallback.Factory.Create<TableRowClickEventArgs<PoreznaStopaResponse>>(this, eArg => KliknutiNaEnitetUlisti(eArg.Item.Id)));
            builder.AddAttribute(11, "Dense", true);
            builder.AddAttribute(12, "Hover", true);
            builder.AddAttribute(13, "Elevation", 0);
            builder.AddAttribute(14, "Breakpoint", Breakpoint.None);
            // These methods, cast to RenderFragment delegates, are called by MudTable when it
            // draws its toolbar, its header and each row.
            builder.AddAttribute(15, "ToolBarContent", (RenderFragment)PrikaziToolbar);
            builder.AddAttribute(16, "HeaderContent", (RenderFragment)PrikaziZaglavlje);
            // PrikaziRed matches RenderFragment<T>: given one item, it returns the fragment for
            // that row's cells.
            builder.AddAttribute(17, "RowTemplate", (RenderFragment<PoreznaStopaResponse>)PrikaziRed);
            builder.CloseComponent();

            //Paginacija
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "d-flex flex-wrap mt-4");
            builder.OpenComponent<Pagination>(20);
            // Pagination draws its pages from Metadata and reports the chosen page to
            // OnSelectedPage, which reloads.
            builder.AddAttribute(21, "MetaData", Metadata);
            builder.AddAttribute(22, "Spread", 2);
            builder.AddAttribute(23, "SelectedPage", EventCallback.Factory.Create<int>(this, OnSelectedPage));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Refresh and search both call SearchOrRefreshListAsync with the toolbar's string, so they
        /// share one load path; Add opens the add/edit page without an Id.
        /// </summary>
        private void PrikaziToolbar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "xs", 12);
            builder.AddAttribute(2, "md", 12);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(toolbarBuilder =>
            {
                toolbarBuilder.OpenComponent<ListToolbarComponent>(4);
                toolbarBuilder.AddAttribute(5, "Title", "Porezne stope");
                toolbarBuilder.AddAttribute(6, "OnRefreshButtonClickAsync", EventCallback.Factory.Create<string>(this, SearchOrRefreshListAsync));
                toolbarBuilder.AddAttribute(7, "OnAddButtonClickAsync", EventCallback.Factory.Create(this, () => AppNavigation.NavigateTo("poreznestopeaddedit")));
                toolbarBuilder.AddAttribute(8, "OnSearchInputAsync", EventCallback.Factory.Create<string>(this, SearchOrRefreshListAsync));
                toolbarBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Static because it reads no instance state. The loop reuses sequence numbers 0–2 for
        /// every header cell, and the four titles line up with the four cells PrikaziRed draws.
        /// </summary>
        private static void PrikaziZaglavlje(RenderTreeBuilder builder)
        {
            foreach (var tekst in new[] { "Naziv porezne stope", "Stopa", "Vrijedi od", "Akcije" })
            {
                builder.OpenComponent<MudTh>(0);
                // A foreach variable is new in each iteration, so every lambda captures its own
                // title.
                builder.AddAttribute(1, "ChildContent", (RenderFragment)(thBuilder => thBuilder.AddContent(2, tekst)));
                builder.CloseComponent();
            }
        }

        private RenderFragment PrikaziRed(PoreznaStopaResponse context) => builder =>
        {
            builder.OpenComponent<MudTd>(0);
            builder.AddAttribute(1, "DataLabel", "Naziv");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(td => td.AddContent(3, context.Naziv)));
            builder.CloseComponent();

            builder.OpenComponent<MudTd>(4);
            builder.AddAttribute(5, "DataLabel", "Stopa");
            // Two decimals plus a percent sign, e.g. 25 gives "25.00 %"; the decimal separator
            // comes from the current culture.
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(td => td.AddContent(7, context.Stopa.ToString("0.00") + " %")));
            builder.CloseComponent();

            builder.OpenComponent<MudTd>(8);
            builder.AddAttribute(9, "DataLabel", "Vrijedi od");
            // When VrijediOd is null, ?. gives null and the cell stays empty; otherwise it is
            // written as day.month.year with a trailing dot.
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(td => td.AddContent(11, context.VrijediOd?.ToString("dd.MM.yyyy."))));
            builder.CloseComponent();

            //Akcije
            builder.OpenComponent<MudTd>(12);
            builder.AddAttribute(13, "DataLabel", "Akcije");
            builder.AddAttribute(14, "Style", "width: 7rem;");
            builder.AddAttribute(15, "ChildContent", (RenderFragment)(akcijeBuilder =>
            {
                akcijeBuilder.OpenComponent<MudIcon>(16);
                akcijeBuilder.AddAttribute(17, "Style", "cursor: pointer;");
                akcijeBuilder.AddAttribute(18, "Size", Size.Small);
                akcijeBuilder.AddAttribute(19, "Color", Color.Primary);
                // The lambda captures this row's context, so each edit icon opens the add/edit
                // page for its own Id.
                akcijeBuilder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AppNavigation.NavigateTo($"poreznestopeaddedit/{context.Id}")));
                akcijeBuilder.AddAttribute(21, "Icon", Icons.Material.Outlined.Edit);
                akcijeBuilder.AddAttribute(22, "Title", "Izmjena");
                akcijeBuilder.CloseComponent();

                akcijeBuilder.OpenComponent<MudIcon>(23);
                akcijeBuilder.AddAttribute(24, "Style", "cursor: pointer;");
                akcijeBuilder.AddAttribute(25, "Size", Size.Small);
                akcijeBuilder.AddAttribute(26, "Color", Color.Primary);
                // Takes the same path as a row click: parent notification, then the detail page.
                akcijeBuilder.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => KliknutiNaEnitetUlisti(context.Id)));
                akcijeBuilder.AddAttribute(28, "Icon", Icons.Material.Filled.ViewInAr);
                akcijeBuilder.AddAttribute(29, "Title", "Detalji");
                akcijeBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Subscribes before any load so the handlers already see a load started here. With the
        /// store empty, the defaults (page 1, empty search) plus PageSize go out as the first
        /// request.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            PoreznaStopaStore.OnStoreLoadingIndicatorChanged += OnStoreLoadingChange;
            PoreznaStopaStore.OnListStateChanged += OnListStateChanges;

            //provjeri da li lista ima zapisa, ako nema uradi load liste
            if (PoreznaStopaStore.list.Count != 0)
            {
                listaEntiteta = PoreznaStopaStore.list;
                Metadata = PoreznaStopaStore.metaData;
            }
            else
            {
                // The first render runs when this method first awaits, so the table gets an empty
                // list rather than null.
                listaEntiteta = new List<PoreznaStopaResponse>();
                await PrimiListu();
            }
        }

        private void OnStoreLoadingChange(object sender, LoadingStoreIndicatorData loadingStoreIndicatorData)
        {
            // Only list loads that actually flip the flag cause a re-render; other reasons and
            // repeated values are ignored.
            if (loadingStoreIndicatorData.LoadIndicatorReason == LoadIndicatorReason.List && loadingStoreIndicatorData.IsLoadingInProgress != IsLoadingNow)
            {
                IsLoadingNow = loadingStoreIndicatorData.IsLoadingInProgress;
                // A store event is not a Blazor UI event, so a re-render has to be requested;
                // InvokeAsync runs StateHasChanged on the renderer's context.
                InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// Without this, the store's events would keep calling into this component, and keep a
        /// reference to it, after it leaves the page.
        /// </summary>
        public void Dispose()
        {
            PoreznaStopaStore.OnStoreLoadingIndicatorChanged -= OnStoreLoadingChange;
            PoreznaStopaStore.OnListStateChanged -= OnListStateChanges;
        }

        /// <summary>
        /// The chosen page is kept unless the search text changed since the last request.
        /// </summary>
        private async Task OnSelectedPage(int pageNumber)
        {
            _pagingParameters.PageNumber = pageNumber;
            await PrimiListu();
        }

        /// <summary>
        /// Takes the store's current list and metadata so the next render shows them.
        /// </summary>
        public void OnListStateChanges()
        {
            listaEntiteta = PoreznaStopaStore.list;
            Metadata = PoreznaStopaStore.metaData;
        }

        /// <summary>
        /// Example: on page 3, typing "pdv" makes SearchString differ, so PageNumber drops to 1
        /// before the request, while a refresh with unchanged text stays on page 3.
        /// </summary>
        private async Task PrimiListu()
        {
            try
            {
                //Ako je tekst pretrage promjenjen vraća se na prvu stranicu
                if (_pagingParameters.SearchString != searchString)
                {
                    _pagingParameters.PageNumber = 1;
                }
                _pagingParameters.SearchString = searchString;
                _pagingParameters.PageSize = PageSize;
                // Cleared before the call so a successful retry leaves the error view; the catch
                // sets it again if the call throws.
                loadFailed = false;
                // The result is not read here; rows come back through the store's
                // OnListStateChanged event.
                await PoreznaStopaStore.GetPagingList(_pagingParameters);
            }
            catch (Exception ex)
            {
                loadFailed = true;
                // Only the message is kept; the list and metadata keep their previous values.
                porukaGreske = ex.Message;
            }
        }

        private async Task SearchOrRefreshListAsync(string stringKojiSeTrazi)
        {
            searchString = stringKojiSeTrazi;
            await PrimiListu();
        }

        /// <summary>
        /// The parent's handler completes before navigation to the detail page for that Id.
        /// </summary>
        private async Task KliknutiNaEnitetUlisti(Guid itemId)
        {
            await OnItemClick.InvokeAsync(itemId);
            AppNavigation.NavigateTo($"poreznestope/{itemId}");
        }
    }
}

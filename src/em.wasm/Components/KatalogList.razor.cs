/*
 * Shows a paged, searchable table of catalogs whose data lives in a shared store rather than in
 * the component. On init it reuses the store's cached list and paging metadata when the list is
 * non-empty, and otherwise asks the store to fetch a page. Search, refresh and page selection all
 * go through PrimiListu, which updates the paging parameters kept across calls and calls the
 * store. The store's list and loading events then push new data and spinner state back into the
 * fields that BuildRenderTree reads. Row clicks and action icons either raise OnItemClick and
 * navigate to a detail route, or navigate to the add/edit route.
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
    public class KatalogListComponent : ComponentBase, IDisposable
    {
        /// <summary>
        /// Copied into the paging parameters on every fetch in PrimiListu, so a changed value takes
        /// effect on the next fetch rather than immediately.
        /// </summary>
        [Parameter] public int PageSize { get; set; } = 25;

        [Inject] private AppNavigation AppNavigation { get; set; }

        /// <summary>
        /// Id of the last selected catalog, taken from the store's detail on init and from item
        /// clicks.
        /// </summary>
        private Guid currentEntityId { get; set; } = Guid.Empty;


        [Inject] private IKatalogStore KatalogStore { get; set; }
        [Parameter] public EventCallback<Guid> OnItemClick { get; set; }
        /// <summary>
        /// Passed to the Pagination component; replaced with the store's metadata on init and
        /// whenever the store reports a list change.
        /// </summary>
        public Metadata Metadata { get; set; } = new Metadata();
        /// <summary>
        /// Kept for the component's lifetime so PrimiListu can compare its SearchString with the
        /// current search text and detect a new search.
        /// </summary>
        private PagingParameters _pagingParameters = new PagingParameters();
        private string searchString = string.Empty;
        private bool multiselect = false;
        /// <summary>
        /// When set by a failed fetch, BuildRenderTree renders only the error paragraph, with
        /// porukaGreske holding the exception message.
        /// </summary>
        private bool loadFailed;
        private string porukaGreske;
        /// <summary>
        /// Driven only by store loading events whose reason is List; it switches the body between
        /// the spinner and the table.
        /// </summary>
        public bool IsLoadingNow { get; set; } = false;

        private List<KatalogResponse> listaEntiteta { get; set; }

        /// <summary>
        /// Renders one of three states: an error paragraph when loadFailed, a spinner while
        /// IsLoadingNow, or the table plus pagination. The scroll-to-top button appears in both
        /// non-error states. Sequence numbers are fixed literals per call site so the diff matches
        /// the same element across renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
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
                    builder.OpenComponent<MudTable<KatalogResponse>>(8);
                    // listaEntiteta is assigned before the first await in OnInitializedAsync, so
                    // it is already set when the first render happens during that await.
                    builder.AddAttribute(9, "Items", listaEntiteta);
                    // A row click takes the same path as the Detalji icon: callback, then
                    // navigation to the detail route.
                    builder.AddAttribute(10, "OnRowClick", EventCallback.Factory.Create<TableRowClickEventArgs<KatalogResponse>>(this, KliknutoNaRowUListiAsync));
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
                            item.AddAttribute(25, "Title", "Katalozi");
                            // Refresh and search share one handler that receives the toolbar's
                            // text. A refresh with unchanged text keeps the current page, while
                            // new text resets to page 1 inside PrimiListu.
                            item.AddAttribute(26, "OnRefreshButtonClickAsync", EventCallback.Factory.Create<string>(this, SearchOrRefreshListAsync));
                            item.AddAttribute(27, "OnAddButtonClickAsync", EventCallback.Factory.Create(this, DodajEntitet));
                            item.AddAttribute(28, "OnSearchInputAsync", EventCallback.Factory.Create<string>(this, SearchOrRefreshListAsync));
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
                        header.AddAttribute(35, "ChildContent", (RenderFragment)(th => th.AddContent(36, "Naziv kataloga")));
                        header.CloseComponent();
                        header.OpenComponent<MudTh>(38);
                        header.AddAttribute(39, "ChildContent", (RenderFragment)(th => th.AddContent(40, "Oznaka")));
                        header.CloseComponent();
                        header.OpenComponent<MudTh>(42);
                        header.AddAttribute(43, "ChildContent", (RenderFragment)(th => th.AddContent(44, "Akcije")));
                        header.CloseComponent();
                    }));
                    // context is the row's KatalogResponse; the edit and detail icon lambdas below
                    // capture it, so each icon acts on its own row.
                    builder.AddAttribute(45, "RowTemplate", (RenderFragment<KatalogResponse>)(context => row =>
                    {
                        row.OpenComponent<MudTd>(46);
                        row.AddAttribute(47, "DataLabel", "Fotka");
                        row.AddAttribute(48, "Style", "width: 1rem;");
                        row.AddAttribute(49, "ChildContent", (RenderFragment)(cell =>
                        {
                            cell.OpenComponent<MudAvatar>(50);
                            cell.AddAttribute(51, "Rounded", true);
                            cell.AddAttribute(52, "Color", Color.Warning);
                            cell.AddAttribute(53, "ChildContent", (RenderFragment)(avatar =>
                            {
                                avatar.OpenComponent<MudIcon>(54);
                                avatar.AddAttribute(55, "Icon", Icons.Material.Outlined.AddAPhoto);
                                avatar.CloseComponent();
                            }));
                            cell.CloseComponent();
                        }));
                        row.CloseComponent();

                        row.OpenComponent<MudTd>(57);
                        row.AddAttribute(58, "DataLabel", "Naziv katalog");
                        row.AddAttribute(59, "ChildContent", (RenderFragment)(cell =>
                        {
                            cell.OpenComponent<MudText>(60);
                            cell.AddAttribute(61, "Class", "d-inline");
                            cell.AddAttribute(62, "style", "cursor: pointer;");
                            cell.AddAttribute(63, "Typo", Typo.body2);
                            cell.AddAttribute(64, "ChildContent", (RenderFragment)(text => text.AddContent(65, context.Naziv)));
                            cell.CloseComponent();
                        }));
                        row.CloseComponent();

                        row.OpenComponent<MudTd>(67);
                        row.AddAttribute(68, "DataLabel", "Oznaka");
                        // Hides the Oznaka column on small screens; the other columns stay
                        // visible.
                        row.AddAttribute(69, "HideSmall", true);
                        row.AddAttribute(70, "ChildContent", (RenderFragment)(cell => cell.AddContent(71, context.Oznaka)));
                        row.CloseComponent();

                        row.OpenComponent<MudTd>(73);
                        row.AddAttribute(74, "DataLabel", "Akcije");
                        row.AddAttribute(75, "Style", "width: 7rem;");
                        row.AddAttribute(76, "ChildContent", (RenderFragment)(cell =>
                        {
                            cell.OpenComponent<MudIcon>(77);
                            cell.AddAttribute(78, "Style", "cursor: pointer;");
                            cell.AddAttribute(79, "Size", Size.Small);
                            cell.AddAttribute(80, "Color", Color.Primary);
                            // Goes straight to the edit route for this row's id, without raising
                            // OnItemClick.
                            cell.AddAttribute(81, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IzmjeniEntitet(context)));
                            cell.AddAttribute(82, "Icon", Icons.Material.Outlined.Edit);
                            cell.AddAttribute(83, "Title", "Izmjena");
                            cell.CloseComponent();

                            cell.OpenComponent<MudIcon>(85);
                            cell.AddAttribute(86, "Style", "cursor: pointer;");
                            cell.AddAttribute(87, "Size", Size.Small);
                            cell.AddAttribute(88, "Color", Color.Primary);
                            cell.AddAttribute(89, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => KliknutiNaEnitetUlisti(context.Id)));
                            cell.AddAttribute(90, "Icon", Icons.Material.Filled.ViewInAr);
                            cell.AddAttribute(91, "Title", "Detalji");
                            cell.CloseComponent();
                        }));
                        row.CloseComponent();
                    }));
                    builder.CloseComponent();

                    builder.OpenElement(92, "div");
                    builder.AddAttribute(93, "class", "d-flex flex-wrap mt-4");
                    builder.OpenComponent<Pagination>(94);
                    builder.AddAttribute(95, "MetaData", Metadata);
                    builder.AddAttribute(96, "Spread", 2);
                    // Page selection goes to OnSelectedPage, which sets the page number and
                    // refetches with the current search text.
                    builder.AddAttribute(97, "SelectedPage", EventCallback.Factory.Create<int>(this, OnSelectedPage));
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                builder.OpenComponent<MudScrollToTop>(98);
                builder.AddAttribute(99, "Class", "mr-8 mb-4");
                builder.AddAttribute(100, "TopOffset", 20);
                builder.AddAttribute(101, "ChildContent", (RenderFragment)(scroll =>
                {
                    scroll.OpenComponent<MudFab>(102);
                    scroll.AddAttribute(103, "Size", Size.Medium);
                    scroll.AddAttribute(104, "Variant", Variant.Filled);
                    scroll.AddAttribute(105, "StartIcon", Icons.Material.Filled.ArrowUpward);
                    scroll.AddAttribute(106, "Color", Color.Primary);
                    scroll.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenElement(107, "p");
                builder.AddMarkupContent(108, "Žao nam je! Došlo je do greške : ");
                builder.AddContent(109, porukaGreske);
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Subscribes before any fetch so the loading and list events raised by that fetch reach
        /// this component. An empty cached list is treated as not loaded, so a search that matched
        /// nothing is fetched again on the next init.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            KatalogStore.OnStoreLoadingIndicatorChanged += OnStoreLoadingChange;
            KatalogStore.OnListStateChanged += OnListStateChanges;


            if (KatalogStore.list.Count != 0)

            {
                listaEntiteta = KatalogStore.list;
                Metadata = KatalogStore.metaData;

            }

            else

            {
                listaEntiteta = new List<KatalogResponse>();

                await PrimiListu();
            }


            // Restores the selected id from whatever detail the store still holds from earlier
            // navigation.
            if (KatalogStore.detail != null)
            {
                currentEntityId = KatalogStore.detail.Id;
            }
        }

        /// <summary>
        /// Ignores loading events for other reasons and re-renders only when the flag actually
        /// changes. InvokeAsync dispatches StateHasChanged onto the renderer's context, because the
        /// event is raised from store code rather than from a UI event.
        /// </summary>
        private void OnStoreLoadingChange(object sender, LoadingStoreIndicatorData loadingStoreIndicatorData)
        {
            if (loadingStoreIndicatorData.LoadIndicatorReason == LoadIndicatorReason.List)
            {
                if (IsLoadingNow != loadingStoreIndicatorData.IsLoadingInProgress)
                {
                    IsLoadingNow = loadingStoreIndicatorData.IsLoadingInProgress;
                    InvokeAsync(StateHasChanged);
                }
            }
        }

        /// <summary>
        /// Removes both handlers. Without this, the store would keep referencing this instance and
        /// invoke handlers on a component that is no longer rendered.
        /// </summary>
        public void Dispose()
        {
            KatalogStore.OnStoreLoadingIndicatorChanged -= OnStoreLoadingChange;
            KatalogStore.OnListStateChanged -= OnListStateChanges;
        }

        /// <summary>
        /// The search text is unchanged, so PrimiListu keeps the chosen page. For example, on page
        /// 3 of "abc", selecting 4 fetches page 4 of "abc".
        /// </summary>
        private async Task OnSelectedPage(int pageNumber)
        {
            _pagingParameters.PageNumber = pageNumber;
            await PrimiListu();
        }

        /// <summary>
        /// Only reassigns the fields from the store; it does not call StateHasChanged itself.
        /// </summary>
        public void OnListStateChanges()
        {
            listaEntiteta = KatalogStore.list;
            Metadata = KatalogStore.metaData;
        }

        /// <summary>
        /// Does not read a result: new data arrives through OnListStateChanges when the store
        /// raises its event. Any exception is caught, and its message is stored for the error view.
        /// </summary>
        private async Task PrimiListu()
        {
            try
            {
                // A new search restarts paging. For example, from page 5 with an empty search,
                // typing "ab" makes the store request page 1 of "ab" instead of page 5.
                if (_pagingParameters.SearchString != searchString)
                {
                    _pagingParameters.PageNumber = 1;
                }


                _pagingParameters.SearchString = searchString;
                _pagingParameters.PageSize = PageSize;

                // Cleared before each attempt so a successful retry after a failure brings the
                // table back.
                loadFailed = false;

                await KatalogStore.GetPagingList(_pagingParameters);
            }
            catch (Exception ex)
            {
                loadFailed = true;
                porukaGreske = ex.Message;
            }
        }

        private async Task SearchOrRefreshListAsync(string stringKojiSeTrazi)
        {
            // Stored in the field so later page changes keep filtering by this text.
            searchString = stringKojiSeTrazi;
            await PrimiListu();
        }

        private void DodajEntitet()
        {
            AppNavigation.NavigateTo("kataloziaddedit");

        }

        private void IzmjeniEntitet(KatalogResponse KatalogResponse)
        {
            AppNavigation.NavigateTo($"kataloziaddedit/{KatalogResponse.Id}");

        }

        /// <summary>
        /// Order matters: the parent's OnItemClick runs and completes before the selected id is
        /// recorded and the app navigates to the detail route.
        /// </summary>
        private async Task KliknutiNaEnitetUlisti(Guid itemId)
        {

            await OnItemClick.InvokeAsync(itemId);
            currentEntityId = itemId;
            AppNavigation.NavigateTo($"katalozi/{itemId}");
        }

        /// <summary>
        /// eArg.Item is the clicked row's item; only its Id is passed on.
        /// </summary>
        private async Task KliknutoNaRowUListiAsync(TableRowClickEventArgs<KatalogResponse> eArg)
        {

            await KliknutiNaEnitetUlisti(eArg.Item.Id);

        }
    }
}

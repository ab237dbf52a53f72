/*
 * Shows a paged, searchable table of GrupaResponse rows held by IGrupaStore, with a pagination bar
 * below it and a scroll-to-top button. On initialisation it subscribes to the store's loading and
 * list-changed events and either reuses the list already in the store or asks the store to fetch a
 * page. Every fetch goes through PrimiListu, which fills a persistent PagingParameters object from
 * the current search text, page number and PageSize. Depending on the loading and error flags, the
 * render tree shows an error paragraph, a spinner, or the table. Row clicks raise OnItemClick and
 * then navigate, and Dispose detaches the store handlers.
 */
using em.wasm.Models;
using em.wasm.Models.Sifrarnici;
using em.wasm.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace em.wasm.Components
{
    /// <summary>
    /// The markup is built by hand in BuildRenderTree. IDisposable lets Dispose remove the store
    /// event handlers that OnInitializedAsync attaches.
    /// </summary>
    [Authorize]
    public class GrupeListComponent : ComponentBase, IDisposable
    {

        [Inject]
        private AppNavigation AppNavigation { get; set; }

        [Inject]
        private IGrupaStore GrupaStore { get; set; }

        /// <summary>
        /// Called with the clicked row's Id before navigation happens, so a parent can react first.
        /// </summary>
        [Parameter]
        public EventCallback<Guid> OnItemClick { get; set; }

        /// <summary>
        /// Starts from GrupaStore.detail's Id when the store has one, and is updated on each row or
        /// detail click.
        /// </summary>
        private Guid currentEntityId { get; set; } = Guid.Empty;

        /// <summary>
        /// Copied into the paging parameters on every fetch, so a new value only applies from the
        /// next load.
        /// </summary>
        [Parameter]
        public int PageSize { get; set; } = 25;

        /// <summary>
        /// Chooses between the spinner and the table. It changes only through OnStoreLoadingChange.
        /// </summary>
        public bool IsLoadingNow { get; set; } = false;


        public Metadata Metadata { get; set; } = new Metadata();
        /// <summary>
        /// Kept across fetches so the page number and last search text persist. PrimiListu compares
        /// the stored SearchString with searchString to detect a new search.
        /// </summary>
        private PagingParameters _pagingParameters = new PagingParameters();

        private string searchString = string.Empty;

        bool multiselect = false;
        /// <summary>
        /// Set together with porukaGreske in PrimiListu's catch block, and cleared at the start of
        /// each fetch attempt.
        /// </summary>
        bool loadFailed;
        string porukaGreske;

        /// <summary>
        /// Holds either the store's own list reference or a fresh empty list while the first fetch
        /// runs.
        /// </summary>
        private List<GrupaResponse> listaEntiteta { get; set; }


        /// <summary>
        /// Sequence numbers are constants, so the renderer's diff can match frames between renders;
        /// reusing or reordering them breaks that matching.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The early return means the error view replaces everything else, including the
            // scroll-to-top button.
            if (loadFailed)
            {
                builder.OpenElement(0, "p");
                builder.AddContent(1, "Žao nam je! Došlo je do greške : ");
                builder.AddContent(2, porukaGreske);
                builder.CloseElement();
                return;
            }

            if (IsLoadingNow)
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "Class", "d-flex justify-center py-2 px-1 mt-6");
                builder.AddAttribute(5, "Style", "height:350px;");
                builder.OpenComponent<MudProgressCircular>(6);
                builder.AddAttribute(7, "Class", "align-self-center");
                builder.AddAttribute(8, "Color", Color.Primary);
                builder.AddAttribute(9, "Style", "height:70px;width:70px;");
                builder.AddAttribute(10, "Indeterminate", true);
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                // The toolbar, header and row templates are supplied as method groups cast to
                // RenderFragment types.
                builder.OpenComponent<MudTable<GrupaResponse>>(11);
                builder.AddAttribute(12, "Items", listaEntiteta);
                builder.AddAttribute(13, "OnRowClick", EventCallback.Factory.Create<TableRowClickEventArgs<GrupaResponse>>(this, KliknutoNaRowUListiAsync));
                builder.AddAttribute(14, "MultiSelection", multiselect);
                builder.AddAttribute(15, "FixedHeader", true);
                builder.AddAttribute(16, "Dense", true);
                builder.AddAttribute(17, "Hover", true);
                builder.AddAttribute(18, "Bordered", false);
                builder.AddAttribute(19, "Striped", false);
                builder.AddAttribute(20, "Elevation", 0);
                builder.AddAttribute(21, "Breakpoint", Breakpoint.None);
                builder.AddAttribute(22, "ToolBarContent", (RenderFragment)PrikaziToolbar);
                builder.AddAttribute(23, "HeaderContent", (RenderFragment)PrikaziZaglavlje);
                builder.AddAttribute(24, "RowTemplate", (RenderFragment<GrupaResponse>)PrikaziRed);
                builder.CloseComponent();

                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "d-flex flex-wrap mt-4");
                builder.OpenComponent<Pagination>(27);
                builder.AddAttribute(28, "MetaData", Metadata);
                builder.AddAttribute(29, "Spread", 2);
                builder.AddAttribute(30, "SelectedPage", EventCallback.Factory.Create<int>(this, OnSelectedPage));
                builder.CloseComponent();
                builder.CloseElement();
            }

            // Reached in both the loading and the table states.
            builder.OpenComponent<MudScrollToTop>(31);
            builder.AddAttribute(32, "Class", "mr-8 mb-4");
            builder.AddAttribute(33, "TopOffset", 20);
            // A nested fragment gets its own builder, so its sequence numbers start again at 0.
            builder.AddAttribute(34, "ChildContent", (RenderFragment)(scroll =>
            {
                scroll.OpenComponent<MudFab>(0);
                scroll.AddAttribute(1, "Size", Size.Medium);
                scroll.AddAttribute(2, "Variant", Variant.Filled);
                scroll.AddAttribute(3, "StartIcon", Icons.Material.Filled.ArrowUpward);
                scroll.AddAttribute(4, "Color", Color.Primary);
                scroll.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Refresh and search both go to SearchOrRefreshListAsync with the toolbar's string, so a
        /// refresh also applies whatever text the toolbar passes.
        /// </summary>
        private void PrikaziToolbar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "xs", 12);
            builder.AddAttribute(2, "md", 12);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<ListToolbarComponent>(0);
                item.AddAttribute(1, "Title", "Grupe");
                item.AddAttribute(2, "OnRefreshButtonClickAsync", EventCallback.Factory.Create<string>(this, SearchOrRefreshListAsync));
                item.AddAttribute(3, "OnAddButtonClickAsync", EventCallback.Factory.Create(this, DodajEntitet));
                item.AddAttribute(4, "OnSearchInputAsync", EventCallback.Factory.Create<string>(this, SearchOrRefreshListAsync));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Each header uses two sequence numbers (sequence and sequence + 1, e.g. 10 and 11). Steps
        /// of 10 keep the four columns from overlapping.
        /// </summary>
        private void PrikaziZaglavlje(RenderTreeBuilder builder)
        {
            PrikaziNaslovKolone(builder, 0, "Fotka");
            PrikaziNaslovKolone(builder, 10, "Naziv grupe");
            PrikaziNaslovKolone(builder, 20, "Boja");
            PrikaziNaslovKolone(builder, 30, "Akcije");
        }

        private static void PrikaziNaslovKolone(RenderTreeBuilder builder, int sequence, string naslov)
        {
            builder.OpenComponent<MudTh>(sequence);
            builder.AddAttribute(sequence + 1, "ChildContent", (RenderFragment)(th => th.AddContent(0, naslov)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Returns a separate fragment for each row that captures that row's context. Its four
        /// cells match the four header columns.
        /// </summary>
        private RenderFragment PrikaziRed(GrupaResponse context) => builder =>
        {
            builder.OpenComponent<MudTd>(0);
            builder.AddAttribute(1, "DataLabel", "Fotka");
            builder.AddAttribute(2, "Style", "width: 1rem;");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(td =>
            {
                td.OpenComponent<MudAvatar>(0);
                // The row's Color string is inserted directly into the CSS background-color value.
                td.AddAttribute(1, "Style", "background-color: " + context.Color + ";");
                td.AddAttribute(2, "Rounded", true);
                td.AddAttribute(3, "Color", Color.Warning);
                td.AddAttribute(4, "ChildContent", (RenderFragment)(avatar =>
                {
                    avatar.OpenComponent<MudIcon>(0);
                    avatar.AddAttribute(1, "Icon", Icons.Material.Outlined.AddAPhoto);
                    avatar.CloseComponent();
                }));
                td.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudTd>(4);
            builder.AddAttribute(5, "DataLabel", "Naziv grupe");
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(td =>
            {
                td.OpenComponent<MudText>(0);
                td.AddAttribute(1, "Class", "d-inline");
                td.AddAttribute(2, "style", "cursor: pointer;");
                td.AddAttribute(3, "Typo", Typo.body2);
                td.AddAttribute(4, "ChildContent", (RenderFragment)(text => text.AddContent(0, context.Naziv)));
                td.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudTd>(7);
            builder.AddAttribute(8, "DataLabel", "Boja");
            builder.AddAttribute(9, "HideSmall", true);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(td => td.AddContent(0, context.Color)));
            builder.CloseComponent();

            builder.OpenComponent<MudTd>(11);
            builder.AddAttribute(12, "DataLabel", "Akcije");
            builder.AddAttribute(13, "Style", "width: 7rem;");
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(td =>
            {
                td.OpenComponent<MudIcon>(0);
                td.AddAttribute(1, "Style", "cursor: pointer;");
                td.AddAttribute(2, "Size", Size.Small);
                td.AddAttribute(3, "Color", Color.Primary);
                // The edit icon only navigates and does not raise OnItemClick.
                td.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IzmjeniEntitet(context)));
                td.AddAttribute(5, "Icon", Icons.Material.Outlined.Edit);
                td.AddAttribute(6, "Title", "Izmjena");
                td.CloseComponent();

                td.OpenComponent<MudIcon>(7);
                td.AddAttribute(8, "Style", "cursor: pointer;");
                td.AddAttribute(9, "Size", Size.Small);
                td.AddAttribute(10, "Color", Color.Primary);
                // The detail icon goes through the same path as a row click: callback, then
                // current Id, then navigation.
                td.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await KliknutiNaEnitetUlisti(context.Id)));
                td.AddAttribute(12, "Icon", Icons.Material.Filled.ViewInAr);
                td.AddAttribute(13, "Title", "Detalji");
                td.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Subscribing comes first, so loading events raised by the initial fetch already reach
        /// OnStoreLoadingChange.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            GrupaStore.OnStoreLoadingIndicatorChanged += OnStoreLoadingChange;
            GrupaStore.OnListStateChanged += OnListStateChanges;
            // A non-empty store list is reused, for example when returning from a detail page, so
            // no new request is made.
            if (GrupaStore.list.Count != 0)
            {
                listaEntiteta = GrupaStore.list;
                Metadata = GrupaStore.metaData;
            }
            else
            {
                // Gives MudTable a non-null Items value while PrimiListu is still waiting.
                listaEntiteta = new List<GrupaResponse>();
                await PrimiListu();
            }
            if (GrupaStore.detail != null)
            {
                currentEntityId = GrupaStore.detail.Id;
            }
        }

        /// <summary>
        /// Only list-loading events that actually change the flag cause a re-render. InvokeAsync
        /// marshals StateHasChanged onto the renderer's context, because the store may raise the
        /// event from elsewhere.
        /// </summary>
        private void OnStoreLoadingChange(object sender, LoadingStoreIndicatorData loadingStoreIndicatorData)
        {

            if (loadingStoreIndicatorData.LoadIndicatorReason == LoadIndicatorReason.List && loadingStoreIndicatorData.IsLoadingInProgress != IsLoadingNow)
            {
                IsLoadingNow = loadingStoreIndicatorData.IsLoadingInProgress;
                InvokeAsync(StateHasChanged);
            }
        }

        public void Dispose()
        {
            // Without this the store would keep references to a disposed component and keep
            // calling it.
            GrupaStore.OnStoreLoadingIndicatorChanged -= OnStoreLoadingChange;
            GrupaStore.OnListStateChanged -= OnListStateChanges;
        }

        /// <summary>
        /// The search text has not changed, so PrimiListu keeps this page number instead of
        /// resetting it to 1.
        /// </summary>
        private async Task OnSelectedPage(int pageNumber)
        {
            _pagingParameters.PageNumber = pageNumber;
            await PrimiListu();
        }

        /// <summary>
        /// Copies the store's current list and metadata references. It does not trigger a render
        /// itself.
        /// </summary>
        public void OnListStateChanges()
        {
            listaEntiteta = GrupaStore.list;
            Metadata = GrupaStore.metaData;
        }

        /// <summary>
        /// Example: if the user is on page 3 and types "a", SearchString differs from searchString,
        /// so PageNumber becomes 1 before the fetch. Refreshing with the same text keeps page 3.
        /// </summary>
        private async Task PrimiListu()
        {
            try
            {
                if (_pagingParameters.SearchString != searchString)
                    _pagingParameters.PageNumber = 1;
                _pagingParameters.SearchString = searchString;
                _pagingParameters.PageSize = PageSize;
                loadFailed = false;
                await GrupaStore.GetPagingList(_pagingParameters);
            }
            catch (Exception ex)
            {
                loadFailed = true;
                porukaGreske = ex.Message;
            }
        }


        /// <summary>
        /// Stores the text first, so PrimiListu sees the change and resets the page number.
        /// </summary>
        private async Task SearchOrRefreshListAsync(string stringKojiSeTrazi)
        {
            searchString = stringKojiSeTrazi;
            await PrimiListu();
        }

        /// <summary>
        /// Fetches again with the current search text and page.
        /// </summary>
        private async Task cmdPotrazi()
        {
            await PrimiListu();
        }

        /// <summary>
        /// Fetches again only when the key is Enter; all other keys are ignored.
        /// </summary>
        private async Task KeyWasPressed(KeyboardEventArgs e)
        {
            if (e.Key == "Enter")
            {
                await PrimiListu();
            }
        }

        /// <summary>
        /// Goes to the add/edit route with no Id.
        /// </summary>
        private void DodajEntitet()
        {
            AppNavigation.NavigateTo("grupeaddedit");
        }

        /// <summary>
        /// Adds the row's Id to the add/edit route.
        /// </summary>
        private void IzmjeniEntitet(GrupaResponse GrupaResponse)
        {
            AppNavigation.NavigateTo($"grupeaddedit/{GrupaResponse.Id}");
        }


        /// <summary>
        /// The parent callback is awaited before currentEntityId changes and before navigation, so
        /// the parent sees the click while this component is still on screen.
        /// </summary>
        private async Task KliknutiNaEnitetUlisti(Guid itemId)
        {
            await OnItemClick.InvokeAsync(itemId);
            currentEntityId = itemId;
            AppNavigation.NavigateTo($"grupe/{itemId}");
        }

        /// <summary>
        /// Passes only the clicked row's Id on to the shared click path.
        /// </summary>
        private async Task KliknutoNaRowUListiAsync(TableRowClickEventArgs<GrupaResponse> eArg)
        {
            await KliknutiNaEnitetUlisti(eArg.Item.Id);
        }
    }
}

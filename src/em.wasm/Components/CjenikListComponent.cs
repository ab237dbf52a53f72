/*
 * Shows a paged, searchable table of CjenikResponse items backed by the injected ICjenikStore. On
 * init it subscribes to the store's loading and list-change events, then shows the store's cached
 * list or asks for a page; Dispose removes both handlers. Search, refresh, Enter and page clicks
 * all go through PrimiListu, which updates the shared _pagingParameters and calls the store;
 * OnListStateChanges copies the store's list and metadata back. BuildRenderTree draws an error
 * paragraph, a spinner while loading, or the table with pagination, and row or detail clicks tell
 * the parent through OnItemClick before navigating.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using em.wasm.Models;
using em.wasm.Models.Sifrarnici;
using em.wasm.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace em.wasm.Components
{
    [Authorize] //moras biti ulogiran na sistem
    public partial class CjenikListComponent : ComponentBase, IDisposable
    {
        /// <summary>
        /// Raised with the clicked item's Id in KliknutiNaEnitetUlisti, before the local id changes
        /// and before navigation.
        /// </summary>
        [Parameter] public EventCallback<Guid> OnItemClick { get; set; } //event callback za klik na element u listi - propagiramo klik u komponentu koja je renderira

        /// <summary>
        /// Changed only by OnStoreLoadingChange for list loads; while true, BuildRenderTree shows
        /// the spinner instead of the table and pagination.
        /// </summary>
        public bool IsLoadingNow { get; set; } //indikator da se ucitava lista preko parent komponente

        /// <summary>
        /// Holds the store's own list reference after init or a list-change event, not a copy; set
        /// to a new empty list when the store had nothing cached.
        /// </summary>
        private List<CjenikResponse> listaEntiteta { get; set; } //lokalna lista
        #region CjenikDI
        [Inject]
        private AppNavigation AppNavigation { get; set; } //injektiranje
        [Inject]
        private ICjenikStore CjenikStore { get; set; }
        #endregion

        #region ComponentProperties
        /// <summary>
        /// Copied into _pagingParameters on every PrimiListu call, so a new value from the parent
        /// takes effect on the next load.
        /// </summary>
        [Parameter]
        public int PageSize { get; set; } = 25;
        #endregion

        #region Paging and Search UI reference
        /// <summary>
        /// Set from the store's detail at init and from each clicked item.
        /// </summary>
        private Guid currentEntityId { get; set; } = Guid.Empty;
        /// <summary>
        /// Handed to the Pagination component and replaced whenever the store's metaData is read.
        /// </summary>
        public Metadata Metadata { get; set; } = new Metadata();
        /// <summary>
        /// Kept across loads; its SearchString holds the last search actually sent, which
        /// PrimiListu compares with searchString to decide whether to reset the page.
        /// </summary>
        PagingParameters _pagingParameters = new PagingParameters();
        /// <summary>
        /// Latest text received from the toolbar's search or refresh callbacks.
        /// </summary>
        private string searchString = string.Empty;
        #endregion
        protected override async Task OnInitializedAsync()
        {
            #region Registracija na promjene unutar liste
            // Subscribing before any load means the loading indicator raised by the first
            // PrimiListu call below is not missed.
            CjenikStore.OnStoreLoadingIndicatorChanged += OnStoreLoadingChange; //osluskuj promjene na indikatoru
            CjenikStore.OnListStateChanged += OnListStateChanges; //osluskuj promjene na ucitavanju liste
            #endregion
            //ucitaj listu
            if (CjenikStore.list.Count != 0)
            {
                // A non-empty store list is shown as is with no request, keeping the page and
                // metadata the store already holds.
                this.listaEntiteta = CjenikStore.list;
                Metadata = CjenikStore.metaData;
            }
            else
            {
                // An empty list gives the table non-null Items until the store's list-change event
                // delivers data.
                this.listaEntiteta = new List<CjenikResponse>();
                await PrimiListu();
            }
            // Detail may be null when no item has been opened yet, so the id stays Guid.Empty.
            if (CjenikStore.detail != null)
            {
                this.currentEntityId = CjenikStore.detail.Id;
            }

        }
        private void OnStoreLoadingChange(object sender, LoadingStoreIndicatorData loadingStoreIndicatorData)
        {
            // Ignores indicator changes for reasons other than List and repeats of the current
            // value, so only real list loading transitions cause a render.
            if (loadingStoreIndicatorData.LoadIndicatorReason == LoadIndicatorReason.List && loadingStoreIndicatorData.IsLoadingInProgress != IsLoadingNow)
            {
                IsLoadingNow = loadingStoreIndicatorData.IsLoadingInProgress;
                // InvokeAsync runs the re-render on the renderer's dispatcher, since the store
                // event may be raised outside it.
                InvokeAsync(() => StateHasChanged());
            }
        }
        /// <summary>
        /// The store keeps references to these handlers; removing them stops events from reaching
        /// this component after it is gone.
        /// </summary>
        public void Dispose()
        {
            CjenikStore.OnStoreLoadingIndicatorChanged -= OnStoreLoadingChange;
            CjenikStore.OnListStateChanged -= OnListStateChanges;
        }


        private async Task OnSelectedPage(int pageNumber)
        { //klik na neku stranicu u paginaciji
            // Only the page changes; because searchString still matches the stored SearchString,
            // PrimiListu keeps this page number.
            _pagingParameters.PageNumber = pageNumber;
            await PrimiListu();
        }
        public void OnListStateChanges()
        {
            // Assigns references only; the screen picks them up on the next render of the
            // component.
            listaEntiteta = CjenikStore.list; //azuriranje objekta koji prikazuje podatke na ekranu
            Metadata = CjenikStore.metaData;
        }

        private async Task PrimiListu()
        {
            try
            {
                // Example: on page 3 with SearchString "" and searchString "abc", the strings
                // differ, so PageNumber becomes 1; a later call with "abc" again keeps the current
                // page.
                if (_pagingParameters.SearchString != searchString)
                {   // vracam na prvu stranu ako gledam sljedeci skup podataka
                    _pagingParameters.PageNumber = 1;
                }
                _pagingParameters.SearchString = searchString;
                _pagingParameters.PageSize = PageSize;

                // Cleared before each request so an earlier failure does not hide a successful
                // load.
                loadFailed = false;

                // Awaited so any exception from the store lands in the catch below.
                await CjenikStore.GetPagingList(_pagingParameters);//koristi se store, ne concrete service
            }
            catch (Exception ex)
            {
                // With this flag set, BuildRenderTree shows only the error paragraph with the
                // exception message.
                loadFailed = true;
                porukaGreske = ex.Message;
            }
        }

        /// <summary>
        /// Both the toolbar refresh button and search input land here with the current text, so
        /// refresh also applies the typed search.
        /// </summary>
        private async Task SearchOrRefreshListAsync(string stringKojiSeTrazi)
        {
            this.searchString = stringKojiSeTrazi;
            await PrimiListu();
        }

        /// <summary>
        /// Reloads with whatever searchString already holds; it does not read new input.
        /// </summary>
        private async Task cmdPotrazi()
        {
            await PrimiListu();
        }
        private async Task KeyWasPressed(KeyboardEventArgs e)
        {
            // Every other key is ignored, so typing alone does not reload from here.
            if (e.Key == "Enter")
            {   //na Enter obavi pretragu
                await PrimiListu();
            }
        }

        private void DodajEntitet()
        {
            // The add/edit route without an id.
            AppNavigation.NavigateTo($"cjeniciaddedit");
        }
        private void IzmjeniEntitet(CjenikResponse cjenikResponse)
        {
            // The same route with the item's Id appended, which opens that item for editing.
            AppNavigation.NavigateTo($"cjeniciaddedit/{@cjenikResponse.Id}");
        }

        private async Task KliknutiNaEnitetUlisti(Guid itemId)
        { //kliknuto je na neku stavku u listi, propagiraj klik dalje i promijeni ID na parent komponenti
            // The parent is notified first, then the local id changes, then the app navigates to
            // the detail route.
            await OnItemClick.InvokeAsync(itemId); //dojava parent komponenti
            this.currentEntityId = itemId; //update indikatora na gui
            AppNavigation.NavigateTo($"cjenici/{@itemId}");
        }

        private async Task KliknutoNaRowUListiAsync(TableRowClickEventArgs<CjenikResponse> eArg)
        {//kliknuto je na red u tabeli
            // A table row click takes the same path as the detail icon, using the row's item Id.
            await KliknutiNaEnitetUlisti(eArg.Item.Id);
        }

    }
    #region ComponentStanje
    public partial class CjenikListComponent
    {
        /// <summary>
        /// Passed straight to MudTable's MultiSelection; false gives single-row tables.
        /// </summary>
        bool multiselect = false;
        /// <summary>
        /// Checked first in BuildRenderTree; set and reset only by PrimiListu.
        /// </summary>
        bool loadFailed;
        /// <summary>
        /// Exception message shown in the error paragraph.
        /// </summary>
        string porukaGreske;

    }
    #endregion

    #region ComponentPrikaz
    public partial class CjenikListComponent
    {
        /// <summary>
        /// Sequence numbers are fixed constants tied to each source position, which lets the
        /// renderer match elements between renders; the error, spinner and table branches each use
        /// their own numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (loadFailed)
            {
                // The early return skips the scroll-to-top button as well as the table.
                builder.OpenElement(108, "p");
                builder.AddMarkupContent(109, "Žao nam je! Došlo je do greške : ");
                builder.AddContent(110, porukaGreske);
                builder.CloseElement();
                return;
            }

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
                // Items is the local list; a row click goes to KliknutoNaRowUListiAsync.
                builder.OpenComponent<MudTable<CjenikResponse>>(8);
                builder.AddAttribute(9, "Items", listaEntiteta);
                builder.AddAttribute(10, "OnRowClick", EventCallback.Factory.Create<TableRowClickEventArgs<CjenikResponse>>(this, KliknutoNaRowUListiAsync));
                builder.AddAttribute(11, "MultiSelection", multiselect);
                builder.AddAttribute(12, "FixedHeader", true);
                builder.AddAttribute(13, "Dense", true);
                builder.AddAttribute(14, "Hover", true);
                builder.AddAttribute(15, "Bordered", false);
                builder.AddAttribute(16, "Striped", false);
                builder.AddAttribute(17, "Elevation", 0);
                builder.AddAttribute(18, "Breakpoint", Breakpoint.None);
                // Toolbar, header and row content come from separate methods that build their own
                // fragments, with their sequence numbers continuing from 20, 30 and 46.
                builder.AddAttribute(19, "ToolBarContent", (RenderFragment)PrikaziToolbar);
                builder.AddAttribute(29, "HeaderContent", (RenderFragment)PrikaziZaglavlje);
                // MudTable calls this once per item, passing that item as the row context.
                builder.AddAttribute(45, "RowTemplate", (RenderFragment<CjenikResponse>)PrikaziRed);
                builder.CloseComponent();

                builder.OpenElement(93, "div");
                builder.AddAttribute(94, "class", "d-flex flex-wrap mt-4");
                builder.OpenComponent<Pagination>(95);
                builder.AddAttribute(96, "MetaData", Metadata);
                builder.AddAttribute(97, "Spread", 2);
                // The chosen page number goes to OnSelectedPage, which loads that page.
                builder.AddAttribute(98, "SelectedPage", EventCallback.Factory.Create<int>(this, OnSelectedPage));
                builder.CloseComponent();
                builder.CloseElement();
            }

            // Rendered after both the spinner and the table branches.
            builder.OpenComponent<MudScrollToTop>(99);
            builder.AddAttribute(100, "Class", "mr-8 mb-4");
            builder.AddAttribute(101, "TopOffset", 20);
            builder.AddAttribute(102, "ChildContent", (RenderFragment)(fab =>
            {
                fab.OpenComponent<MudFab>(103);
                fab.AddAttribute(104, "Size", Size.Medium);
                fab.AddAttribute(105, "Variant", Variant.Filled);
                fab.AddAttribute(106, "StartIcon", Icons.Material.Filled.ArrowUpward);
                fab.AddAttribute(107, "Color", Color.Primary);
                fab.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void PrikaziToolbar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(20);
            builder.AddAttribute(21, "xs", 12);
            builder.AddAttribute(22, "md", 12);
            builder.AddAttribute(23, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<ListToolbarComponent>(24);
                item.AddAttribute(25, "Title", "Cjenici");
                // Refresh and search input share one handler, so both store the text and reload.
                item.AddAttribute(26, "OnRefreshButtonClickAsync", EventCallback.Factory.Create<string>(this, SearchOrRefreshListAsync));
                // Add opens the add/edit page without an id.
                item.AddAttribute(27, "OnAddButtonClickAsync", EventCallback.Factory.Create(this, DodajEntitet));
                item.AddAttribute(28, "OnSearchInputAsync", EventCallback.Factory.Create<string>(this, SearchOrRefreshListAsync));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void PrikaziZaglavlje(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTh>(30);
            // Header order matches the cell order built in PrikaziRed.
            builder.AddAttribute(31, "ChildContent", (RenderFragment)(th => th.AddContent(32, "Fotka")));
            builder.CloseComponent();
            builder.OpenComponent<MudTh>(34);
            builder.AddAttribute(35, "ChildContent", (RenderFragment)(th => th.AddContent(36, "Naziv cjenika")));
            builder.CloseComponent();
            builder.OpenComponent<MudTh>(38);
            builder.AddAttribute(39, "ChildContent", (RenderFragment)(th => th.AddContent(40, "Opis")));
            builder.CloseComponent();
            builder.OpenComponent<MudTh>(42);
            builder.AddAttribute(43, "ChildContent", (RenderFragment)(th => th.AddContent(44, "Akcije")));
            builder.CloseComponent();
        }

        /// <summary>
        /// Each returned fragment captures its own context, so the edit and detail actions of a row
        /// act on that row's item.
        /// </summary>
        private RenderFragment PrikaziRed(CjenikResponse context) => builder =>
        {
            builder.OpenComponent<MudTd>(46);
            builder.AddAttribute(47, "DataLabel", "Fotka");
            builder.AddAttribute(48, "Style", "width: 1rem;");
            builder.AddAttribute(49, "ChildContent", (RenderFragment)(td =>
            {
                td.OpenComponent<MudAvatar>(50);
                // The item's Color value is inserted into the inline style as given; a null gives
                // an empty background-color value.
                td.AddAttribute(51, "Style", "background-color: " + context.Color + ";");
                td.AddAttribute(52, "Rounded", true);
                td.AddAttribute(53, "Color", Color.Warning);
                td.AddAttribute(54, "ChildContent", (RenderFragment)(avatar =>
                {
                    avatar.OpenComponent<MudIcon>(55);
                    avatar.AddAttribute(56, "Icon", Icons.Material.Outlined.AddAPhoto);
                    avatar.CloseComponent();
                }));
                td.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudTd>(58);
            builder.AddAttribute(59, "DataLabel", "Naziv cjenika");
            builder.AddAttribute(60, "ChildContent", (RenderFragment)(td =>
            {
                td.OpenComponent<MudText>(61);
                td.AddAttribute(62, "Class", "d-inline");
                td.AddAttribute(63, "style", "cursor: pointer;");
                td.AddAttribute(64, "Typo", Typo.body2);
                td.AddAttribute(65, "ChildContent", (RenderFragment)(text => text.AddContent(66, context.Naziv)));
                td.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudTd>(68);
            builder.AddAttribute(69, "DataLabel", "Opis");
            // HideSmall hides the description cell on small screens.
            builder.AddAttribute(70, "HideSmall", true);
            builder.AddAttribute(71, "ChildContent", (RenderFragment)(td => td.AddContent(72, context.Opis)));
            builder.CloseComponent();

            builder.OpenComponent<MudTd>(74);
            builder.AddAttribute(75, "DataLabel", "Akcije");
            builder.AddAttribute(76, "Style", "width: 7rem;");
            builder.AddAttribute(77, "ChildContent", (RenderFragment)(td =>
            {
                td.OpenComponent<MudIcon>(78);
                td.AddAttribute(79, "Style", "cursor: pointer;");
                td.AddAttribute(80, "Size", Size.Small);
                td.AddAttribute(81, "Color", Color.Primary);
                // The lambda captures this row's context, so editing opens that item's route.
                td.AddAttribute(82, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IzmjeniEntitet(context)));
                td.AddAttribute(83, "Icon", Icons.Material.Outlined.Edit);
                td.AddAttribute(84, "Title", "Izmjena");
                td.CloseComponent();

                td.OpenComponent<MudIcon>(86);
                td.AddAttribute(87, "Style", "cursor: pointer;");
                td.AddAttribute(88, "Size", Size.Small);
                td.AddAttribute(89, "Color", Color.Primary);
                // The detail icon runs the same path as a row click, notifying the parent and then
                // navigating to the item's detail route.
                td.AddAttribute(90, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => KliknutiNaEnitetUlisti(context.Id)));
                td.AddAttribute(91, "Icon", Icons.Material.Filled.ViewInAr);
                td.AddAttribute(92, "Title", "Detalji");
                td.CloseComponent();
            }));
            builder.CloseComponent();
        };
    }
    #endregion
}

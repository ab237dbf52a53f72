/*
 * Shows a paged, searchable MudBlazor table of PorezniRazredResponse items held by an injected
 * IPorezniRazredStore, together with a toolbar, pagination and a scroll-to-top button. On
 * initialization it subscribes to two store events, then either reuses the store's list and
 * metadata or asks the store to load a page. The store's events then drive the loading spinner and
 * swap in new list data. Search, refresh and page selection all go through PrimiListu, which fills
 * the paging parameters and calls GetPagingList. Row clicks and the action icons navigate through
 * AppNavigation, and Dispose removes the handlers attached in OnInitializedAsync.
 */
using em.wasm.Models;
using em.wasm.Models.Sifrarnici;
using em.wasm.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Net.Http.Json;
using System.Text.Json;

namespace em.wasm.Components
{
    [Authorize]
    public class PorezniRazrediListComponent : ComponentBase, IDisposable
    {


        /// <summary>
        /// Awaited with the item's id before currentEntityId is set and navigation to the detail
        /// route happens.
        /// </summary>
        [Parameter]
        public EventCallback<Guid> OnItemClick { get; set; }

        /// <summary>
        /// Broj redova koje se prikazuje po jednoj stranici
        /// </summary>
        [Parameter]
        public int PageSize { get; set; } = 25;
        /// <summary>
        /// Da li je učitavanje liste trenutno u toku
        /// </summary>
        public bool IsLoadingNow { get; set; }

        /// <summary>
        /// U ovu promenljivu čuva se id entiteta na detaljima koji je trenutno otvoren
        /// </summary>
        private Guid currentEntityId { get; set; } = Guid.Empty;

        /// <summary>
        /// Sadrzi metapodatke sa search parametrima koje pojednostavljuju upotrebu paginacije
        /// </summary>
        private PagingParameters _pagingParameters = new PagingParameters();
        /// <summary>
        /// Handed to Pagination. It is replaced from the store's metaData on initialization and
        /// whenever the store reports a list change.
        /// </summary>
        public Metadata Metadata { get; set; } = new Metadata();
        [Inject]
        private AppNavigation AppNavigation { get; set; }

        /// <summary>
        /// The list, metaData and detail are read from here, and its two events drive re-rendering;
        /// loading itself happens only through GetPagingList.
        /// </summary>
        [Inject]
        private IPorezniRazredStore PorezniRazredStore { get; set; }

        /// <summary>
        /// Tekst po kojem se pretražuje lista
        /// </summary>
        private string searchString = string.Empty;
        private bool multiselect = false;
        /// <summary>
        /// Set by PrimiListu when loading throws and cleared before each load attempt. While true,
        /// the whole component renders only the error paragraph, with no table, spinner or scroll
        /// button.
        /// </summary>
        private bool loadFailed;
        private string porukaGreske;

        private List<PorezniRazredResponse> listaEntiteta { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!loadFailed)
            {
                // IsLoadingNow changes only in OnStoreLoadingChange, so the spinner reflects the
                // store's list-loading state, not this component's own calls.
                if (IsLoadingNow)
                {
                    //Indikator učitavanja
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
                    builder.OpenComponent<MudTable<PorezniRazredResponse>>(8);
                    builder.AddAttribute(9, "Items", listaEntiteta);
                    // A click anywhere on a row goes to the same detail path as the Detalji icon.
                    builder.AddAttribute(10, "OnRowClick", EventCallback.Factory.Create<TableRowClickEventArgs<PorezniRazredResponse>>(this, KliknutoNaRowUListiAsync));
                    builder.AddAttribute(11, "MultiSelection", multiselect);
                    builder.AddAttribute(12, "FixedHeader", true);
                    builder.AddAttribute(13, "Dense", true);
                    builder.AddAttribute(14, "Hover", true);
                    builder.AddAttribute(15, "Bordered", false);
                    builder.AddAttribute(16, "Striped", false);
                    builder.AddAttribute(17, "Elevation", 0);
                    builder.AddAttribute(18, "Breakpoint", Breakpoint.None);
                    builder.AddAttribute(19, "ToolBarContent", (RenderFragment)PrikaziToolbar);
                    builder.AddAttribute(20, "HeaderContent", (RenderFragment)PrikaziZaglavlje);
                    // The cast lets MudTable call PrikaziRed once per item in listaEntiteta to
                    // build that row.
                    builder.AddAttribute(21, "RowTemplate", (RenderFragment<PorezniRazredResponse>)PrikaziRed);
                    builder.CloseComponent();

                    //Paginacija
                    builder.OpenElement(22, "div");
                    builder.AddAttribute(23, "class", "d-flex flex-wrap mt-4");
                    builder.OpenComponent<Pagination>(24);
                    builder.AddAttribute(25, "MetaData", Metadata);
                    builder.AddAttribute(26, "Spread", 2);
                    // A page choice triggers OnSelectedPage, which reloads through the store with
                    // the new page number.
                    builder.AddAttribute(27, "SelectedPage", EventCallback.Factory.Create<int>(this, OnSelectedPage));
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                // The scroll-to-top button is rendered while loading and after loading, but not in
                // the error state.
                builder.OpenComponent<MudScrollToTop>(28);
                builder.AddAttribute(29, "Class", "mr-8 mb-4");
                builder.AddAttribute(30, "TopOffset", 20);
                builder.AddAttribute(31, "ChildContent", (RenderFragment)(fabBuilder =>
                {
                    fabBuilder.OpenComponent<MudFab>(32);
                    fabBuilder.AddAttribute(33, "Size", Size.Medium);
                    fabBuilder.AddAttribute(34, "Variant", Variant.Filled);
                    fabBuilder.AddAttribute(35, "StartIcon", Icons.Material.Filled.ArrowUpward);
                    fabBuilder.AddAttribute(36, "Color", Color.Primary);
                    fabBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenElement(37, "p");
                // The fixed text is added as markup, but the exception message goes through
                // AddContent, so it is rendered as encoded text.
                builder.AddMarkupContent(38, "Žao nam je! Došlo je do greške : ");
                builder.AddContent(39, porukaGreske);
                builder.CloseElement();
            }
        }

        private void PrikaziToolbar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "xs", 12);
            builder.AddAttribute(2, "md", 12);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(toolbarBuilder =>
            {
                toolbarBuilder.OpenComponent<ListToolbarComponent>(4);
                toolbarBuilder.AddAttribute(5, "Title", "Porezni razredi");
                // Refresh and search share one handler. Refresh passes the toolbar's current text,
                // so the page stays the same unless that text changed since the last load.
                toolbarBuilder.AddAttribute(6, "OnRefreshButtonClickAsync", EventCallback.Factory.Create<string>(this, SearchOrRefreshListAsync));
                toolbarBuilder.AddAttribute(7, "OnAddButtonClickAsync", EventCallback.Factory.Create(this, DodajEntitet));
                toolbarBuilder.AddAttribute(8, "OnSearchInputAsync", EventCallback.Factory.Create<string>(this, SearchOrRefreshListAsync));
                toolbarBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void PrikaziZaglavlje(RenderTreeBuilder builder)
        {
            // Sequences step by 10 because DodajKolonuZaglavlja uses sequence, sequence + 1 and
            // sequence + 2, which keeps each column's numbers apart.
            DodajKolonuZaglavlja(builder, 0, "Fotka");
            DodajKolonuZaglavlja(builder, 10, "Naziv poreznog razreda");
            DodajKolonuZaglavlja(builder, 20, "Opis");
            DodajKolonuZaglavlja(builder, 30, "Akcije");
        }

        private static void DodajKolonuZaglavlja(RenderTreeBuilder builder, int sequence, string tekst)
        {
            builder.OpenComponent<MudTh>(sequence);
            // The inner fragment captures sequence and tekst, so each header cell renders its own
            // text at its own sequence.
            builder.AddAttribute(sequence + 1, "ChildContent", (RenderFragment)(thBuilder => thBuilder.AddContent(sequence + 2, tekst)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the fragment for one row; the click lambdas below capture this row's context, so
        /// each icon acts on its own item.
        /// </summary>
        private RenderFragment PrikaziRed(PorezniRazredResponse context) => builder =>
        {
            //Fotka
            builder.OpenComponent<MudTd>(0);
            builder.AddAttribute(1, "DataLabel", "Fotka");
            builder.AddAttribute(2, "Style", "width: 1rem;");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(avatarBuilder =>
            {
                avatarBuilder.OpenComponent<MudAvatar>(4);
                // The item's Color value goes directly into the avatar's inline background style.
                avatarBuilder.AddAttribute(5, "Style", "background-color: " + context.Color + ";");
                avatarBuilder.AddAttribute(6, "Rounded", true);
                avatarBuilder.AddAttribute(7, "Color", Color.Warning);
                avatarBuilder.AddAttribute(8, "ChildContent", (RenderFragment)(iconBuilder =>
                {
                    iconBuilder.OpenComponent<MudIcon>(9);
                    iconBuilder.AddAttribute(10, "Icon", Icons.Material.Outlined.AddAPhoto);
                    iconBuilder.CloseComponent();
                }));
                avatarBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            //Naziv
            builder.OpenComponent<MudTd>(11);
            builder.AddAttribute(12, "DataLabel", "Naziv razreda");
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(textBuilder =>
            {
                textBuilder.OpenComponent<MudText>(14);
                textBuilder.AddAttribute(15, "Class", "d-inline");
                textBuilder.AddAttribute(16, "style", "cursor: pointer;");
                textBuilder.AddAttribute(17, "Typo", Typo.body2);
                textBuilder.AddAttribute(18, "ChildContent", (RenderFragment)(nazivBuilder => nazivBuilder.AddContent(19, context.Naziv)));
                textBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            //Opis
            builder.OpenComponent<MudTd>(20);
            builder.AddAttribute(21, "DataLabel", "Oznaka");
            builder.AddAttribute(22, "HideSmall", true);
            builder.AddAttribute(23, "ChildContent", (RenderFragment)(opisBuilder => opisBuilder.AddContent(24, context.Opis)));
            builder.CloseComponent();

            //Akcije
            builder.OpenComponent<MudTd>(25);
            builder.AddAttribute(26, "DataLabel", "Akcije");
            builder.AddAttribute(27, "Style", "width: 7rem;");
            builder.AddAttribute(28, "ChildContent", (RenderFragment)(akcijeBuilder =>
            {
                akcijeBuilder.OpenComponent<MudIcon>(29);
                akcijeBuilder.AddAttribute(30, "Style", "cursor: pointer;");
                akcijeBuilder.AddAttribute(31, "Size", Size.Small);
                akcijeBuilder.AddAttribute(32, "Color", Color.Primary);
                // Opens the add/edit route with this item's id appended.
                akcijeBuilder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IzmjeniEntitet(context)));
                akcijeBuilder.AddAttribute(34, "Icon", Icons.Material.Outlined.Edit);
                akcijeBuilder.AddAttribute(35, "Title", "Izmjena");
                akcijeBuilder.CloseComponent();

                akcijeBuilder.OpenComponent<MudIcon>(36);
                akcijeBuilder.AddAttribute(37, "Style", "cursor: pointer;");
                akcijeBuilder.AddAttribute(38, "Size", Size.Small);
                akcijeBuilder.AddAttribute(39, "Color", Color.Primary);
                // Reuses the same path as a row click: the OnItemClick callback, then navigation
                // to the detail route.
                akcijeBuilder.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => KliknutiNaEnitetUlisti(context.Id)));
                akcijeBuilder.AddAttribute(41, "Icon", Icons.Material.Filled.ViewInAr);
                akcijeBuilder.AddAttribute(42, "Title", "Detalji");
                akcijeBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Handlers are attached before any load, so loading and list events raised during
        /// PrimiListu already update this component.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {

            // Moram da se prijavim na eventove 
            PorezniRazredStore.OnStoreLoadingIndicatorChanged += OnStoreLoadingChange;
            // OnListStateChanges is attached here and removed in Dispose, so the two must stay
            // paired.
            PorezniRazredStore.OnListStateChanged += OnListStateChanges;

            //provjeri da li lista ima zapisa, ako nema uradi load liste
            if (PorezniRazredStore.list.Count != 0)
            {
                // When the store already holds items, they are shown without fetching.
                // _pagingParameters is still new, so the search text and page number of that
                // earlier load are not carried over.
                this.listaEntiteta = PorezniRazredStore.list;
                Metadata = PorezniRazredStore.metaData;
            }
            else
            {
                // Gives the table a non-null Items value while the first load is still running.
                listaEntiteta = new List<PorezniRazredResponse>();// inicijalizujem ovdje listu
                await PrimiListu();
               
            }

            //U slucaju da je refresh stranice
            if (PorezniRazredStore.detail != null)
            {
                // Records the id of the entity whose details the store currently holds.
                currentEntityId = PorezniRazredStore.detail.Id;
            }


        }

        private void OnStoreLoadingChange(object sender, LoadingStoreIndicatorData loadingStoreIndicatorData)
        {

            // Only list-loading notifications are handled; other LoadIndicatorReason values are
            // ignored.
            if (loadingStoreIndicatorData.LoadIndicatorReason == LoadIndicatorReason.List)
            {
                //ovo je poziv StateHasChanged da se znaš deš da se prikaže indicator
                if (loadingStoreIndicatorData.IsLoadingInProgress != IsLoadingNow)
                {
                    IsLoadingNow = loadingStoreIndicatorData.IsLoadingInProgress;

                    //Prije vraćanja na UI thread od strane eventa i tako poziva promjena izgleda komponenata
                    InvokeAsync(StateHasChanged);
                }
            }

        }

        public void Dispose()
        {
            //Da bi smanjio opterecenost i mogucnost curenja memorije
            PorezniRazredStore.OnStoreLoadingIndicatorChanged -= OnStoreLoadingChange;
            PorezniRazredStore.OnListStateChanged -= OnListStateChanges;
        }

        /// <summary>
        /// Example: choosing page 3 with unchanged search text sets PageNumber to 3, and PrimiListu
        /// keeps it because SearchString still matches searchString.
        /// </summary>
        private async Task OnSelectedPage(int pageNumber)
        {
            _pagingParameters.PageNumber = pageNumber;
            await PrimiListu();
        }

        /// <summary>
        /// Does not request a render itself, so the swapped list appears on the next render, such
        /// as the one triggered when the loading indicator changes.
        /// </summary>
        public void OnListStateChanges()
        {
            listaEntiteta = PorezniRazredStore.list;
            Metadata = PorezniRazredStore.metaData;
        }

        /// <summary>
        /// Copies the component's search text and page size into _pagingParameters and asks the
        /// store for that page. Results come back through the store's events, not as a return
        /// value, and any exception switches the component to its error view.
        /// </summary>
        private async Task PrimiListu()
        {

            try
            {
                //Ako je tekst pretrage promjenjen resetujem broj stranice na prvi, i to je sve za sada
                if (_pagingParameters.SearchString != searchString)
                {
                    _pagingParameters.PageNumber = 1;
                }

                _pagingParameters.SearchString = searchString;
                _pagingParameters.PageSize = PageSize;
                // Cleared before the call so that a successful load after a failure shows the
                // table again.
                loadFailed = false;
                await PorezniRazredStore.GetPagingList(_pagingParameters);



            }
            catch (System.Net.Http.HttpRequestException httpEx)
            {

                // HTTP failures and all other exceptions are handled the same way: the message is
                // kept for the error paragraph.
                loadFailed = true;
                porukaGreske = httpEx.Message;

            }
            catch (Exception ex)
            {
                loadFailed = true;
                porukaGreske = ex.Message;

            }

        }

        private async Task SearchOrRefreshListAsync(string stringKojiSeTrazi)
        {


            // searchString must be set before PrimiListu, which compares it with the previous
            // SearchString to decide whether to reset the page.
            searchString = stringKojiSeTrazi;
            await PrimiListu();



        }

        //Ako se pritisne enter a fokus je u poljumza pretragu. Radi se reload liste stranice 1
        private async Task KeyWasPressed(KeyboardEventArgs e)
        {


            // Only Enter reloads; the page is reset to 1 only if the search text changed since the
            // last load.
            if (e.Key == "Enter")
            {

                await PrimiListu();

            }
        }

        private void DodajEntitet()
        {

            // The add/edit route without an id is the one used for adding; IzmjeniEntitet appends
            // an id for editing.
            AppNavigation.NavigateTo("poreznirazrediaddedit");
        }

        private void IzmjeniEntitet(PorezniRazredResponse PorezniRazredResponse)
        {

            //Prvo pozivaš prozor za detalje unosa
            AppNavigation.NavigateTo($"poreznirazrediaddedit/{PorezniRazredResponse.Id}");

        }

        private async Task KliknutiNaEnitetUlisti(Guid itemId)
        {
            //Prvo salješ entospm da je želja da se prikaže entitet sa ovim idom
            await OnItemClick.InvokeAsync(itemId);
            // The id is stored only after the callback has finished, and navigation to the detail
            // route comes last.
            currentEntityId = itemId;
            AppNavigation.NavigateTo($"poreznirazredi/{itemId}");
        }

        private async Task KliknutoNaRowUListiAsync(TableRowClickEventArgs<PorezniRazredResponse> eArg)
        {            
            // Passes only the clicked row's Id into the same path the Detalji icon uses.
            await KliknutiNaEnitetUlisti(eArg.Item.Id);
        }

    }

}

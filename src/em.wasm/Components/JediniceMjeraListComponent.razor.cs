/*
 * Renders a paged, searchable MudTable of JedinicaMjereResponse items that come from the injected
 * IJedinicaMjereStore, with a toolbar, per-row edit and detail actions, and a pager.
 * OnInitializedAsync subscribes to two store events, then either reuses the store's cached list or
 * calls PrimiListu, which sends _pagingParameters to the store's GetPagingList. The store's list
 * event copies the list and metadata into the component. Its loading event flips IsLoadingNow and
 * triggers a re-render, so the spinner and the table take turns. Toolbar, pager and row clicks all
 * feed back into PrimiListu or into navigation through AppNavigation, and Dispose removes both
 * event handlers.
 */
using em.wasm.Models;
using em.wasm.Models.Sifrarnici;
using em.wasm.Services;
using em.wasm.Shared;
using MudBlazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace em.wasm.Components
{
    /// <summary>
    /// Subscribes to the store in OnInitializedAsync and must be disposed so that Dispose can
    /// detach those handlers.
    /// </summary>
    [Authorize]
    public class JediniceMjeraListComponent : ComponentBase, IDisposable
    {
        [Inject]
        private AppNavigation AppNavigation { get; set; }


        [Inject]
        private IJedinicaMjereStore JedinicaMjereStore { get; set; }

        [Parameter] 
        public EventCallback<Guid> OnItemClick { get; set; }

        /// <summary>
        /// Copied into _pagingParameters.PageSize on every load, so a changed parameter takes
        /// effect on the next fetch, not at once.
        /// </summary>
        [Parameter]
        public int PageSize { get; set; } = 25;

        /// <summary>
        /// Set only from store loading events for the List reason; while true, BuildRenderTree
        /// shows the spinner instead of the table and pager.
        /// </summary>
        public bool IsLoadingNow { get; set; }

        private Guid currentEntityId { get; set; } = Guid.Empty;

        /// <summary>
        /// Starts as an empty instance so the pager has a non-null value before the first load; it
        /// is later replaced by the store's metaData reference.
        /// </summary>
        public Metadata Metadata { get; set; } = new Metadata();

        /// <summary>
        /// Kept across loads so the current page number and the last search string survive between
        /// fetches; PrimiListu compares against the stored search string.
        /// </summary>
        private PagingParameters _pagingParameters = new PagingParameters();

        private string searchString = string.Empty;

        /// <summary>
        /// After a load this is the store's own list reference, not a copy.
        /// </summary>
        private List<JedinicaMjereResponse> listaEntiteta { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Fixed sequence numbers let the renderer's diff match frames between renders. The
            // spinner branch uses 0–7 and the table branch uses 8–27, so the two never share
            // numbers at this level. Lambdas restart at 0 because each RenderFragment has its own
            // sequence space.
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
                    // Refresh and search both go to SearchOrRefreshListAsync with the toolbar's
                    // current text, so a refresh also reapplies whatever search is typed.
                    RenderFragment toolBar = toolBarBuilder =>
                    {
                        toolBarBuilder.OpenComponent<MudItem>(0);
                        toolBarBuilder.AddAttribute(1, "xs", 12);
                        toolBarBuilder.AddAttribute(2, "md", 12);
                        toolBarBuilder.AddAttribute(3, "ChildContent", (RenderFragment)(itemBuilder =>
                        {
                            itemBuilder.OpenComponent<ListToolbarComponent>(0);
                            itemBuilder.AddAttribute(1, "Title", "Jedinice mjera");
                            itemBuilder.AddAttribute(2, "OnRefreshButtonClickAsync", EventCallback.Factory.Create<string>(this, SearchOrRefreshListAsync));
                            itemBuilder.AddAttribute(3, "OnAddButtonClickAsync", EventCallback.Factory.Create(this, DodajEntitet));
                            itemBuilder.AddAttribute(4, "OnSearchInputAsync", EventCallback.Factory.Create<string>(this, SearchOrRefreshListAsync));
                            itemBuilder.CloseComponent();
                        }));
                        toolBarBuilder.CloseComponent();
                    };

                    RenderFragment header = headerBuilder =>
                    {
                        // The four titles line up by position with the four MudTd cells that the
                        // row template emits.
                        string[] naslovi = { "Fotka", "Puni naziv jedinice mjere", "Oznaka", "Akcije" };
                        foreach (var naslov in naslovi)
                        {
                            headerBuilder.OpenComponent<MudTh>(0);
                            headerBuilder.AddAttribute(1, "ChildContent", (RenderFragment)(thBuilder => thBuilder.AddContent(0, naslov)));
                            headerBuilder.CloseComponent();
                        }
                    };

                    // MudTable calls this once per item in Items, passing the item as context;
                    // every handler below captures that item.
                    RenderFragment<JedinicaMjereResponse> row = context => rowBuilder =>
                    {
                        rowBuilder.OpenComponent<MudTd>(0);
                        rowBuilder.AddAttribute(1, "DataLabel", "Fotka");
                        rowBuilder.AddAttribute(2, "Style", "width: 1rem;");
                        rowBuilder.AddAttribute(3, "ChildContent", (RenderFragment)(tdBuilder =>
                        {
                            tdBuilder.OpenComponent<MudAvatar>(0);
                            tdBuilder.AddAttribute(1, "Rounded", true);
                            tdBuilder.AddAttribute(2, "Color", Color.Warning);
                            tdBuilder.AddAttribute(3, "ChildContent", (RenderFragment)(avatarBuilder =>
                            {
                                avatarBuilder.OpenComponent<MudIcon>(0);
                                avatarBuilder.AddAttribute(1, "Icon", Icons.Material.Outlined.AddAPhoto);
                                avatarBuilder.CloseComponent();
                            }));
                            tdBuilder.CloseComponent();
                        }));
                        rowBuilder.CloseComponent();

                        rowBuilder.OpenComponent<MudTd>(4);
                        rowBuilder.AddAttribute(5, "DataLabel", "Naziv katalog");
                        rowBuilder.AddAttribute(6, "ChildContent", (RenderFragment)(tdBuilder =>
                        {
                            tdBuilder.OpenComponent<MudText>(0);
                            tdBuilder.AddAttribute(1, "Class", "d-inline");
                            tdBuilder.AddAttribute(2, "style", "cursor: pointer;");
                            tdBuilder.AddAttribute(3, "Typo", Typo.body2);
                            tdBuilder.AddAttribute(4, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, context.PuniNaziv)));
                            tdBuilder.CloseComponent();
                        }));
                        rowBuilder.CloseComponent();

                        rowBuilder.OpenComponent<MudTd>(7);
                        rowBuilder.AddAttribute(8, "DataLabel", "Oznaka");
                        rowBuilder.AddAttribute(9, "HideSmall", true);
                        rowBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(tdBuilder => tdBuilder.AddContent(0, context.Oznaka)));
                        rowBuilder.CloseComponent();

                        rowBuilder.OpenComponent<MudTd>(11);
                        rowBuilder.AddAttribute(12, "DataLabel", "Akcije");
                        rowBuilder.AddAttribute(13, "Style", "width: 7rem;");
                        rowBuilder.AddAttribute(14, "ChildContent", (RenderFragment)(tdBuilder =>
                        {
                            tdBuilder.OpenComponent<MudIcon>(0);
                            tdBuilder.AddAttribute(1, "Style", "cursor: pointer;");
                            tdBuilder.AddAttribute(2, "Size", Size.Small);
                            tdBuilder.AddAttribute(3, "Color", Color.Primary);
                            // The edit icon goes to the add/edit route with this row's Id, through
                            // IzmjeniEntitet.
                            tdBuilder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IzmjeniEntitet(context)));
                            tdBuilder.AddAttribute(5, "Icon", Icons.Material.Outlined.Edit);
                            tdBuilder.AddAttribute(6, "Title", "Izmjena");
                            tdBuilder.CloseComponent();

                            tdBuilder.OpenComponent<MudIcon>(7);
                            tdBuilder.AddAttribute(8, "Style", "cursor: pointer;");
                            tdBuilder.AddAttribute(9, "Size", Size.Small);
                            tdBuilder.AddAttribute(10, "Color", Color.Primary);
                            // The detail icon takes the same path as a row click: the parent
                            // callback, then navigation to the detail route.
                            tdBuilder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => KliknutiNaEnitetUlisti(context.Id)));
                            tdBuilder.AddAttribute(12, "Icon", Icons.Material.Filled.ViewInAr);
                            tdBuilder.AddAttribute(13, "Title", "Detalji");
                            tdBuilder.CloseComponent();
                        }));
                        rowBuilder.CloseComponent();
                    };

                    builder.OpenComponent<MudTable<JedinicaMjereResponse>>(8);
                    // Bound to listaEntiteta, which OnInitializedAsync sets to an empty list
                    // before the first fetch so the table never gets null there.
                    builder.AddAttribute(9, "Items", listaEntiteta);
                    builder.AddAttribute(10, "OnRowClick", EventCallback.Factory.Create<TableRowClickEventArgs<JedinicaMjereResponse>>(this, KliknutoNaRowUListiAsync));
                    builder.AddAttribute(11, "MultiSelection", multiselect);
                    builder.AddAttribute(12, "FixedHeader", true);
                    builder.AddAttribute(13, "Dense", true);
                    builder.AddAttribute(14, "Hover", true);
                    builder.AddAttribute(15, "Bordered", false);
                    builder.AddAttribute(16, "Striped", false);
                    builder.AddAttribute(17, "Elevation", 0);
                    builder.AddAttribute(18, "Breakpoint", Breakpoint.None);
                    builder.AddAttribute(19, "ToolBarContent", toolBar);
                    builder.AddAttribute(20, "HeaderContent", header);
                    builder.AddAttribute(21, "RowTemplate", row);
                    builder.CloseComponent();

                    builder.OpenElement(22, "div");
                    builder.AddAttribute(23, "class", "d-flex flex-wrap mt-4");
                    builder.OpenComponent<Pagination>(24);
                    builder.AddAttribute(25, "MetaData", Metadata);
                    builder.AddAttribute(26, "Spread", 2);
                    // A page pick stores the new page number and reloads; the search string is
                    // unchanged, so PrimiListu keeps that page.
                    builder.AddAttribute(27, "SelectedPage", EventCallback.Factory.Create<int>(this, OnSelectedPage));
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                // Sits outside the loading check, so the scroll-to-top button is present both
                // while loading and when the table is shown.
                builder.OpenComponent<MudScrollToTop>(28);
                builder.AddAttribute(29, "Class", "mr-8 mb-4");
                builder.AddAttribute(30, "TopOffset", 20);
                builder.AddAttribute(31, "ChildContent", (RenderFragment)(scrollBuilder =>
                {
                    scrollBuilder.OpenComponent<MudFab>(0);
                    scrollBuilder.AddAttribute(1, "Size", Size.Medium);
                    scrollBuilder.AddAttribute(2, "Variant", Variant.Filled);
                    scrollBuilder.AddAttribute(3, "StartIcon", Icons.Material.Filled.ArrowUpward);
                    scrollBuilder.AddAttribute(4, "Color", Color.Primary);
                    scrollBuilder.CloseComponent();
                }));
                builder.CloseComponent();
                return;
            }

            if (loadFailed)
            {
                // The exception message is added with AddContent, so it is rendered as text and
                // not parsed as markup.
                builder.OpenElement(32, "p");
                builder.AddMarkupContent(33, "Žao nam je! Došlo je do greške : ");
                builder.AddContent(34, porukaGreske);
                builder.CloseElement();
                return;
            }

            builder.AddMarkupContent(35, "<p>Učitavam ...</p>");
        }

        protected override async Task OnInitializedAsync()
        {
            // Handlers are attached before any fetch, so loading and list events raised during the
            // first GetPagingList reach this component.
            JedinicaMjereStore.OnStoreLoadingIndicatorChanged += OnStoreLoadingChange;
            JedinicaMjereStore.OnListStateChanged += OnListStateChanges;

            // A non-empty store list is reused without a request. An empty one, whether never
            // loaded or a load with zero results, triggers a new fetch each time the component
            // initializes.
            if (JedinicaMjereStore.list.Count != 0)
            {
                listaEntiteta = JedinicaMjereStore.list;
                Metadata = JedinicaMjereStore.metaData;
            }
            else
            {
                listaEntiteta = new List<JedinicaMjereResponse>();
                await PrimiListu();
            }

            // Stores the Id of whatever detail the store currently holds.
            if (JedinicaMjereStore.detail != null)
            {
                currentEntityId = JedinicaMjereStore.detail.Id;
            }
        }

        private void OnStoreLoadingChange(object sender, LoadingStoreIndicatorData loadingStoreIndicatorData)
        {
            // Ignores events for other load reasons and events that would not change the flag. For
            // example, with IsLoadingNow false, (List, true) sets it and re-renders; a repeated
            // (List, true) is dropped.
            if (
                loadingStoreIndicatorData.LoadIndicatorReason != LoadIndicatorReason.List ||
                loadingStoreIndicatorData.IsLoadingInProgress == IsLoadingNow
                )
            {
                return;
            }
            IsLoadingNow = loadingStoreIndicatorData.IsLoadingInProgress;
            // The store may raise this outside the renderer's synchronization context, so
            // StateHasChanged is routed through InvokeAsync.
            InvokeAsync(StateHasChanged);
        }

        public void Dispose()
        {
            // Detaching both handlers stops the store's events from calling into this component
            // after it is disposed.
            JedinicaMjereStore.OnStoreLoadingIndicatorChanged -= OnStoreLoadingChange;
            JedinicaMjereStore.OnListStateChanged -= OnListStateChanges;
        }

        private async Task OnSelectedPage(int pageNumber)
        {
            _pagingParameters.PageNumber = pageNumber;  
            await PrimiListu();
        }

        /// <summary>
        /// Copies references only and does not call StateHasChanged; the new list shows on the
        /// component's next render.
        /// </summary>
        public void OnListStateChanges()
        {
            listaEntiteta = JedinicaMjereStore.list;
            Metadata = JedinicaMjereStore.metaData;
        }

        private bool multiselect = false;

        private bool loadFailed = false;
        private string porukaGreske;

        private async Task PrimiListu()
        {
            try
            {
                // Resets to page 1 only when the search text changed. For example, being on page 3
                // and typing "kg" where the last search was "" loads page 1, while refreshing with
                // the same text keeps page 3.
                if (_pagingParameters.SearchString != searchString)
                {
                    _pagingParameters.PageNumber = 1;
                }

                _pagingParameters.SearchString = searchString;
                _pagingParameters.PageSize = PageSize;
                // Cleared before each attempt, so a successful retry removes an earlier error
                // view.
                loadFailed = false;
                // This method never assigns listaEntiteta or Metadata itself; those come back
                // through OnListStateChanges when the store raises OnListStateChanged.
                await JedinicaMjereStore.GetPagingList(_pagingParameters);
            }
            catch (Exception e)
            {
                // Any exception switches BuildRenderTree to the error paragraph, which shows this
                // message in place of the table.
                loadFailed = true;
                porukaGreske = e.Message;
            }

        }


        private async Task SearchOrRefreshListAsync(string stringKojiSeTrazi)
        {
            // Stored before the load so PrimiListu can compare it with the last search and decide
            // whether to reset the page.
            searchString = stringKojiSeTrazi;
            await PrimiListu();
        }

        private async Task cmdPotrazi()
        {
            await PrimiListu();
        }

        private async Task KeyWasPressed(KeyboardEventArgs e)
        {
            // Reloads only for the Enter key, with the current searchString; other keys do
            // nothing.
            if (e.Key == "Enter")
            {
                await PrimiListu();
            }
        }

        private async Task KliknutoNaRowUListiAsync(TableRowClickEventArgs<JedinicaMjereResponse> eArg)
        {
            // Row clicks share the detail-icon path, so both report to the parent and navigate the
            // same way.
            await KliknutiNaEnitetUlisti(eArg.Item.Id);
        }

        private void DodajEntitet()
        {
            // The add route carries no Id, unlike the edit route in IzmjeniEntitet.
            AppNavigation.NavigateTo($"jedinicemjeraaddedit");
        }

        private void IzmjeniEntitet(JedinicaMjereResponse JedinicaMjereResponse)
        {
            AppNavigation.NavigateTo($"jedinicemjeraaddedit/{JedinicaMjereResponse.Id}");
        }

        private async Task KliknutiNaEnitetUlisti(Guid itemId)
        {
            // The parent callback is awaited before navigation, so the parent handles the Id
            // first. An unbound EventCallback completes without doing anything.
            await OnItemClick.InvokeAsync(itemId);
            currentEntityId = itemId;
            AppNavigation.NavigateTo($"jedinicemjera/{itemId}");
        }
    }
}

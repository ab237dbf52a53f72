/*
 * Shows a paged, searchable table of product statuses, built in code with MudBlazor components
 * instead of Razor markup. On initialization it subscribes to two store events, then either reuses
 * the list and paging metadata the store already holds or asks the store to load a page. Search,
 * refresh and page selection all go through PrimiListu, which fills the shared paging parameters
 * and calls GetPagingList. When the store raises its events, the handlers copy its list and
 * metadata or switch the loading spinner, and Dispose removes both handlers.
 */
using em.wasm.Models;
using em.wasm.Models.Sifrarnici;
using em.wasm.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace em.wasm.Components;

#nullable enable

[Authorize]
public class StatusiProizvodaListComponent : ComponentBase, IDisposable
{
    [Inject] private AppNavigation AppNavigation { get; set; } = null!;
    [Inject] private IStatusProizvodaStore StatusProizvodaStore { get; set; } = null!;
    /// <summary>
    /// Copied into the paging parameters on every load, so a new value takes effect at the next
    /// search, refresh or page change.
    /// </summary>
    [Parameter] public int PageSize { get; set; } = 25;
    /// <summary>
    /// Raised with the clicked status Id before the component navigates to that status's details.
    /// </summary>
    [Parameter] public EventCallback<Guid> OnItemClick { get; set; }

    /// <summary>
    /// Changed only by OnStoreLoadingChange; while true, BuildRenderTree shows a spinner instead of
    /// the table and pagination.
    /// </summary>
    public bool IsLoadingNow { get; set; } = false;
    /// <summary>
    /// Stays null until OnInitializedAsync runs; after that it refers either to the store's own
    /// list instance or to a fresh empty list.
    /// </summary>
    private List<StatusProizvodaResponse> listaEntiteta { get; set; } = null!;
    private Guid currentEntityId { get; set; } = Guid.Empty;
    public Metadata Metadata { get; set; } = new Metadata();
    /// <summary>
    /// Keeps the last search string sent, so PrimiListu can tell when the search text changed and
    /// reset to the first page.
    /// </summary>
    private PagingParameters _pagingParameters = new PagingParameters();
    private string searchString = string.Empty;
    private bool multiselect = false;
    /// <summary>
    /// When true, BuildRenderTree renders only the error paragraph built from porukaGreske.
    /// </summary>
    private bool loadFailed;
    private string porukaGreske = null!;

    /// <summary>
    /// Chooses one of three views: an error paragraph, a spinner while the list loads, or the table
    /// with pagination; the scroll-to-top button appears in both non-error views.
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
                builder.OpenComponent<MudTable<StatusProizvodaResponse>>(8);
                builder.AddAttribute(9, "Items", listaEntiteta);
                // A click anywhere on a row goes through KliknutoNaRowUListiAsync to the same
                // handler as the details icon.
                builder.AddAttribute(10, "OnRowClick", EventCallback.Factory.Create<TableRowClickEventArgs<StatusProizvodaResponse>>(this, KliknutoNaRowUListiAsync));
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
                builder.AddAttribute(21, "RowTemplate", (RenderFragment<StatusProizvodaResponse>)PrikaziRed);
                builder.CloseComponent();

                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "class", "d-flex flex-wrap mt-4");
                // Metadata drives the page links, and a chosen page number comes back through
                // OnSelectedPage.
                builder.OpenComponent<Pagination>(24);
                builder.AddAttribute(25, "MetaData", Metadata);
                builder.AddAttribute(26, "Spread", 2);
                builder.AddAttribute(27, "SelectedPage", EventCallback.Factory.Create<int>(this, OnSelectedPage));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenComponent<MudScrollToTop>(28);
            builder.AddAttribute(29, "Class", "mr-8 mb-4");
            builder.AddAttribute(30, "TopOffset", 20);
            // The nested builder starts its own sequence numbers at 0 because it is a separate
            // render fragment.
            builder.AddAttribute(31, "ChildContent", (RenderFragment)(fabBuilder =>
            {
                fabBuilder.OpenComponent<MudFab>(0);
                fabBuilder.AddAttribute(1, "Size", Size.Medium);
                fabBuilder.AddAttribute(2, "Variant", Variant.Filled);
                fabBuilder.AddAttribute(3, "StartIcon", Icons.Material.Filled.ArrowUpward);
                fabBuilder.AddAttribute(4, "Color", Color.Primary);
                fabBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenElement(32, "p");
            builder.AddContent(33, "Žao nam je! Došlo je do greške : ");
            builder.AddContent(34, porukaGreske);
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Wraps the list toolbar in a full-width grid item. Refresh and search input both call
    /// SearchOrRefreshListAsync with the toolbar's text.
    /// </summary>
    private void PrikaziToolbar(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddAttribute(1, "xs", 12);
        builder.AddAttribute(2, "md", 12);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(itemBuilder =>
        {
            itemBuilder.OpenComponent<ListToolbarComponent>(0);
            itemBuilder.AddAttribute(1, "Title", "Status proizvoda");
            itemBuilder.AddAttribute(2, "OnRefreshButtonClickAsync", EventCallback.Factory.Create<string>(this, SearchOrRefreshListAsync));
            itemBuilder.AddAttribute(3, "OnAddButtonClickAsync", EventCallback.Factory.Create(this, DodajEntitet));
            itemBuilder.AddAttribute(4, "OnSearchInputAsync", EventCallback.Factory.Create<string>(this, SearchOrRefreshListAsync));
            itemBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void PrikaziZaglavlje(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTh>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(thBuilder => thBuilder.AddContent(0, "Fotka")));
        builder.CloseComponent();
        builder.OpenComponent<MudTh>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(thBuilder => thBuilder.AddContent(0, "Naziv Status")));
        builder.CloseComponent();
        builder.OpenComponent<MudTh>(4);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(thBuilder => thBuilder.AddContent(0, "Akcije")));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds one row for each status: a placeholder photo avatar, the name, and edit and details
    /// icons. Each lambda captures this row's context, so the icons act on their own item.
    /// </summary>
    private RenderFragment PrikaziRed(StatusProizvodaResponse context) => builder =>
    {
        builder.OpenComponent<MudTd>(0);
        builder.AddAttribute(1, "DataLabel", "Fotka");
        builder.AddAttribute(2, "Style", "width: 1rem;");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(tdBuilder =>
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
        builder.CloseComponent();

        builder.OpenComponent<MudTd>(4);
        builder.AddAttribute(5, "DataLabel", "Naziv statusa");
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(tdBuilder =>
        {
            tdBuilder.OpenComponent<MudText>(0);
            tdBuilder.AddAttribute(1, "Class", "d-inline");
            tdBuilder.AddAttribute(2, "style", "cursor: pointer;");
            tdBuilder.AddAttribute(3, "Typo", Typo.body2);
            tdBuilder.AddAttribute(4, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, context.Naziv)));
            tdBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudTd>(7);
        builder.AddAttribute(8, "DataLabel", "Akcije");
        builder.AddAttribute(9, "Style", "width: 7rem;");
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(tdBuilder =>
        {
            tdBuilder.OpenComponent<MudIcon>(0);
            tdBuilder.AddAttribute(1, "Style", "cursor: pointer;");
            tdBuilder.AddAttribute(2, "Size", Size.Small);
            tdBuilder.AddAttribute(3, "Color", Color.Primary);
            // Edit opens the add/edit page with this item's Id.
            tdBuilder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IzmjeniEntitet(context)));
            tdBuilder.AddAttribute(5, "Icon", Icons.Material.Outlined.Edit);
            tdBuilder.AddAttribute(6, "Title", "Izmjena");
            tdBuilder.CloseComponent();

            tdBuilder.OpenComponent<MudIcon>(7);
            tdBuilder.AddAttribute(8, "Style", "cursor: pointer;");
            tdBuilder.AddAttribute(9, "Size", Size.Small);
            tdBuilder.AddAttribute(10, "Color", Color.Primary);
            // Details follows the same path as a row click: it raises OnItemClick, then navigates.
            tdBuilder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => KliknutiNaEnitetUlisti(context.Id)));
            tdBuilder.AddAttribute(12, "Icon", Icons.Material.Filled.ViewInAr);
            tdBuilder.AddAttribute(13, "Title", "Detalji");
            tdBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    };

    protected override async Task OnInitializedAsync()
    {
        StatusProizvodaStore.OnStoreLoadingIndicatorChanged += OnStoreLoadingChange;
        StatusProizvodaStore.OnListStateChanged += OnListStateChanges;

        // If the store already holds items, they are shown with their metadata, so no request is
        // sent and the page the store last loaded is kept.
        if (StatusProizvodaStore.list.Count != 0)
        {
            listaEntiteta = StatusProizvodaStore.list;
            Metadata = StatusProizvodaStore.metaData;
        }
        else
        {
            // An empty list gives the table non-null Items until the store's list arrives through
            // OnListStateChanges.
            listaEntiteta = new List<StatusProizvodaResponse>();
            await PrimiListu();
        }
        // Marks the entity the store currently holds as detail as the current one.
        if (StatusProizvodaStore.detail != null)
        {
            currentEntityId = StatusProizvodaStore.detail.Id;
        }
    }

    private void OnStoreLoadingChange(object? sender, LoadingStoreIndicatorData loadingStoreIndicatorData)
    {
        // Reacts only to list loading, and only when the flag actually changes, so repeated or
        // unrelated notifications cause no extra render. InvokeAsync runs StateHasChanged on the
        // component's dispatcher, whatever context raises the event.
        if (loadingStoreIndicatorData.LoadIndicatorReason == LoadIndicatorReason.List && loadingStoreIndicatorData.IsLoadingInProgress != IsLoadingNow)
        {
            IsLoadingNow = loadingStoreIndicatorData.IsLoadingInProgress;
            InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// Removes both handlers added in OnInitializedAsync so the store no longer calls into this
    /// instance once it is disposed.
    /// </summary>
    public void Dispose()
    {
        StatusProizvodaStore.OnStoreLoadingIndicatorChanged -= OnStoreLoadingChange;
        StatusProizvodaStore.OnListStateChanged -= OnListStateChanges;
    }

    /// <summary>
    /// The search text is unchanged here, so PrimiListu keeps the chosen page number instead of
    /// resetting it.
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
            // Example: on page 3 with search "ab", typing "abc" resets to page 1. Refreshing with
            // "ab" unchanged stays on page 3.
            if (_pagingParameters.SearchString != searchString)
            {
                _pagingParameters.PageNumber = 1;
            }
            _pagingParameters.SearchString = searchString;
            _pagingParameters.PageSize = PageSize;
            // Cleared before each attempt, so a load that succeeds after a failure brings back the
            // table.
            loadFailed = false;
            await StatusProizvodaStore.GetPagingList(_pagingParameters);
        }
        catch (Exception e)
        {
            // The exception is not rethrown; its message replaces the whole view through the error
            // branch of BuildRenderTree.
            loadFailed = true;
            porukaGreske = e.Message;
        }
    }

    /// <summary>
    /// Takes the store's list and metadata references as they are, so the table and pagination show
    /// whatever the store last loaded.
    /// </summary>
    public void OnListStateChanges()
    {
        listaEntiteta = StatusProizvodaStore.list;
        Metadata = StatusProizvodaStore.metaData;
    }

    /// <summary>
    /// Shared by the refresh button and search input; the given text becomes the search string and
    /// a new load starts.
    /// </summary>
    private async Task SearchOrRefreshListAsync(string stringKojiSeTrazi)
    {
        searchString = stringKojiSeTrazi;
        await PrimiListu();
    }

    private void DodajEntitet()
    {
        // Opens the add/edit page without an Id, for a new status.
        AppNavigation.NavigateTo("statusiproizvodaaddedit");
    }

    private void IzmjeniEntitet(StatusProizvodaResponse StatusProizvodaResponse)
    {
        AppNavigation.NavigateTo($"statusiproizvodaaddedit/{StatusProizvodaResponse.Id}");
    }

    /// <summary>
    /// Awaits the parent's callback first, so it runs before currentEntityId changes and navigation
    /// to the details page starts.
    /// </summary>
    private async Task KliknutiNaEnitetUlisti(Guid itemId)
    {
        await OnItemClick.InvokeAsync(itemId);
        currentEntityId = itemId;
        AppNavigation.NavigateTo($"statusiproizvoda/{itemId}");
    }

    private async Task KliknutoNaRowUListiAsync(TableRowClickEventArgs<StatusProizvodaResponse> eArg)
    {
        await KliknutiNaEnitetUlisti(eArg.Item.Id);
    }

    /// <summary>
    /// Only stores the text; no load starts here, and the next PrimiListu call uses it and goes
    /// back to page 1.
    /// </summary>
    private void OnSearch(string text)
    {
        searchString = text;
    }
}

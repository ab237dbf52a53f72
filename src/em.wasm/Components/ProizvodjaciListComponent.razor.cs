/*
 * Shows a paged, searchable list of manufacturer entries held by a shared store, and lets the user
 * open, add or edit one. On init it subscribes to the store's loading and list-changed events,
 * then either reuses the store's cached list or asks the store for a page. Paging, search and the
 * Enter key all go through PrimiListu, which fills the paging parameters and records any failure
 * message. Results reach the component through OnListStateChanges, which copies the store's list
 * and metadata, and Dispose removes both handlers.
 */
#pragma warning disable CA1416 // Validate platform compatibility
#pragma warning restore CA1416 // Validate platform compatibility

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using em.wasm.Models;
using em.wasm.Services;
using MudBlazor;
using em.wasm.Models.Sifrarnici;

namespace em.wasm.Components
{
    [Authorize]
    public partial class ProizvodjaciListComponent : ComponentBase, IDisposable
    {
        #region Dependency injection 
        [Inject] private AppNavigation AppNavigation { get; set; }

        [Inject] private IProizvodjacStore ProizvodjacStore { get; set; }
        #endregion

        #region Parameters  
        [Parameter] public int PageSize { get; set; } = 25;

        [Parameter] public EventCallback<Guid> OnItemClick { get; set; }
        #endregion
    
        #region Public properties
        public bool IsLoadingNow { get; set; } = false;
        private List<ProizvodjacResponse> listaEntiteta { get; set; }

        private bool multiselect = false;

        /// <summary>
        /// Id of the selected row, taken from the store's current detail on init and updated on
        /// each row click.
        /// </summary>
        private Guid currentEntityId { get; set; } = Guid.Empty;

        public Metadata Metadata { get; set; } = new();
        #endregion

        #region Private properties
        /// <summary>
        /// Kept across calls so PrimiListu can compare the previous SearchString with the new one.
        /// </summary>
        private PagingParameters _pagingParameters = new PagingParameters();

        private string searchString = string.Empty;

        private bool loadFailed = false;

        private string porukaGreske;
        #endregion

        #region Overriden members
        protected override async Task OnInitializedAsync()
        {
            ProizvodjacStore.OnStoreLoadingIndicatorChanged += OnStoreLoadingChange;
            ProizvodjacStore.OnListStateChanged += OnListStateChanges;

            // A store list with zero items counts as not loaded, so a fetch is made even if the
            // store already tried.
            if (ProizvodjacStore.list.Count != 0)
            {
                listaEntiteta = ProizvodjacStore.list;
                Metadata = ProizvodjacStore.metaData;
            }
            else
            {
                // Set before awaiting so any render during the fetch sees an empty, non-null list.
                listaEntiteta = new List<ProizvodjacResponse>();
                await PrimiListu();
            }

            if (ProizvodjacStore.detail != null)
            {
                currentEntityId = ProizvodjacStore.detail.Id;
            }
        }


        /// <summary>
        /// Reacts only to list loading, and re-renders only when the flag actually flips;
        /// InvokeAsync runs StateHasChanged on the component's dispatcher because the store raises
        /// this event.
        /// </summary>
        private void OnStoreLoadingChange(object sender, LoadingStoreIndicatorData loadingStoreIndicatorData)
        {
            if (loadingStoreIndicatorData.LoadIndicatorReason == LoadIndicatorReason.List)
            {
                if (loadingStoreIndicatorData.IsLoadingInProgress != IsLoadingNow)
                {
                    IsLoadingNow = loadingStoreIndicatorData.IsLoadingInProgress;
                    InvokeAsync(() => StateHasChanged());
                }
            }
        }

        /// <summary>
        /// Without unsubscribing, the store would keep this component alive and keep calling its
        /// handlers.
        /// </summary>
        public void Dispose()
        {
            ProizvodjacStore.OnStoreLoadingIndicatorChanged -= OnStoreLoadingChange;
            ProizvodjacStore.OnListStateChanged -= OnListStateChanges;
        }
        #endregion

        #region Functions  

        private async Task OnSelectedPage(int pageNumber)
        {
            _pagingParameters.PageNumber = pageNumber;
            await PrimiListu();
        }

        public void OnListStateChanges()
        {
            listaEntiteta = ProizvodjacStore.list;
            Metadata = ProizvodjacStore.metaData;
        }

        private async Task PrimiListu()
        {
            try
            {
                // If the last request searched "" on page 3 and the user now searches "abc", the
                // page resets to 1; repeating "abc" from page 4 keeps page 4.
                if (_pagingParameters.SearchString != searchString)
                {
                    _pagingParameters.PageNumber = 1;
                }

                _pagingParameters.SearchString = searchString;
                _pagingParameters.PageSize = PageSize;
                // Cleared before each attempt so an earlier error does not stay shown after a
                // successful reload.
                loadFailed = false;
                await ProizvodjacStore.GetPagingList(_pagingParameters);
            }
            catch (Exception e)
            {
                loadFailed = true;
                porukaGreske = e.Message;
            }
        }

        private async Task SearchOrRefreshListAsync(string stringKojiSeTrazi)
        {
            searchString = stringKojiSeTrazi;
            await PrimiListu();
        }

        /// <summary>
        /// Reuses the current searchString; only SearchOrRefreshListAsync changes it.
        /// </summary>
        private async Task cmdPotrazi()
        {
            await PrimiListu();

        }

        private async Task KeyWasPressed(KeyboardEventArgs e)
        {
            if (e.Key == "Enter")
            {
                await PrimiListu();
            }
        }

        private void DodajEntitet()
        {
            AppNavigation.NavigateTo("proizvodjaciaddedit");
        }

        //metoda kojoj se zove prilikom klika na azuriranje 
        private void IzmjeniEntitet(ProizvodjacResponse ProizvodjacResponse)
        {
            // Opens the same add/edit route as DodajEntitet, with the entry's Id appended.
            AppNavigation.NavigateTo($"proizvodjaciaddedit/{ProizvodjacResponse.Id}");
        }


        /// <summary>
        /// The parent callback runs first, then the selection is recorded, then the detail route
        /// for that Id is opened.
        /// </summary>
        private async Task KliknutiNaEnitetUlisti(Guid itemId)
        {
            await OnItemClick.InvokeAsync(itemId);
            currentEntityId = itemId;

            AppNavigation.NavigateTo($"proizvodjaci/{itemId}");
        }
      
     
        private async Task KliknutoNaRowUListiAsync(TableRowClickEventArgs<ProizvodjacResponse> eArg)
        {
            await KliknutiNaEnitetUlisti(eArg.Item.Id);
        }

     
        #endregion
    }
}

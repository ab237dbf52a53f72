/*
 * Backs a Blazor form page that either edits an existing JedinicaMjereResponse record or creates a
 * new one, depending on whether a route Guid was supplied. Each time parameters are set, the route
 * value is copied into Id and SetModelAsync either loads the record from the store or builds a
 * blank one, replacing the EditContext. On submit, the form is validated through that context,
 * then the store's edit or create is called based on Id. Exceptions from loading or saving are
 * stored as a message in porukaGreske instead of being rethrown.
 */
using em.wasm.Models.Sifrarnici;
using em.wasm.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using System;
using System.Threading.Tasks;

namespace em.wasm.Pages.JediniceMjeraPages {
    [Authorize]
    public partial class JedinicaMjereAddEdit : ComponentBase
    {
        #region Properties

        [Parameter]
        public Guid? id { get; set; }  // Ovaj paramtere se prenese sa komponente  @page "/jedinicemjeraaddedit/{id:guid}"  

        /// <summary>
        /// Set from the message of an exception caught while loading or saving the model.
        /// </summary>
        private string porukaGreske;
        /// <summary>
        /// Guid.Empty means create mode; any other value means the record with this key is loaded
        /// and edited.
        /// </summary>
        public Guid Id { get; set; } = Guid.Empty;

        private JedinicaMjereResponse model { get; set; }
        
        private EditContext editContext;

        #endregion

        #region Injects

        [Inject] private AppNavigation AppNavigation { get; set; }
        [Inject] private IJedinicaMjereStore JedinicaMjereStore { get; set; }
        [Inject] private IJSRuntime JSRuntime { get; set; }

        #endregion

        #region Initalization

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            // When the route supplies no id, Id keeps its previous value, which is Guid.Empty on
            // first render.
            if (id != null)
            {
                Id = (Guid)id;
            }

             await SetModelAsync();
        }

        private async Task SetModelAsync()
        {
            try
            {
                // For example, navigating to /jedinicemjeraaddedit/{guid} gives a non-empty Id, so
                // the store is asked for that record.
                if (Id != Guid.Empty)
                {
                    model = await JedinicaMjereStore.GetDetailById(Id);
                    // A new EditContext is built whenever the model is replaced, so validation
                    // tracks the current object rather than the old one.
                    editContext = new EditContext(model);
                }

                else
                {
                    // The text fields start as empty strings so the bound inputs begin blank
                    // instead of null.
                    model = new JedinicaMjereResponse()
                    {
                        PuniNaziv = "",
                        Oznaka = ""
                    };
                    editContext = new EditContext(model);

                    await Task.FromResult(1);
                }
            }

            catch (Exception GreskaModel)
            {
                // If GetDetailById throws, model and editContext keep their earlier values, which
                // are null on first load.
                porukaGreske = GreskaModel.Message;
            }

        }

        #endregion

        #region Command functions

        private async Task HandleValidSubmitAsync()
        {
            PreracunajVrijednost();

            var result = new JedinicaMjereResponse();

            try
            {

                if (Id != Guid.Empty)
                {
                    result = await JedinicaMjereStore.EditDetailAsync(model);
                    // The page navigates to the list only when the store returns a result; a null
                    // result leaves the user on the form.
                    if (result != null) IdiNaListu();
                }

                else
                {
                    result = await JedinicaMjereStore.CreateDetailAsync(model);
                    if (result != null) IdiNaListu();
                }

            }

            catch (Exception GreskaSave)
            {
                porukaGreske = GreskaSave.Message;
            }
        }


        private async Task HandleSubmit()
        {
            // Validate runs all validators on the current model, and the save proceeds only if
            // none report errors.
            if (editContext.Validate())
            {

                await HandleValidSubmitAsync();
               
            }
        }

        private void HandleInValidSubmit()
        {
            
        }

        private async Task HandleResetAsync()
        {
            if (Id != Guid.Empty)
            {
                // In edit mode, reset reloads the stored record and discards unsaved changes.
                await SetModelAsync();
            }

            else
            {
                // In create mode, reset uses a default-constructed model, without the empty
                // strings that SetModelAsync assigns.
                model = new JedinicaMjereResponse();

                editContext = new EditContext(model);

                await Task.FromResult(1);
            }
        }

        private void IdiNaListu()
        {
            AppNavigation.NavigateTo($"jedinicemjera");
        }

        #endregion

        #region Funkcije

        public string FormatTo2Dp(decimal myNumber)
        {
            // For example, 2.345 rounds to 2.35 with AwayFromZero, where the default to-even
            // rounding would give 2.34; the format then uses the current culture's decimal
            // separator.
            myNumber = Math.Round(myNumber, 2, MidpointRounding.AwayFromZero);
            return string.Format("{0:0.00}", myNumber);
        }

        private void PreracunajVrijednost()
        {

        }

        private void PreracunajCijenu()
        {

        }


        #endregion
    }

}

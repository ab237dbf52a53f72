/*
 * Code-behind that holds the dialog's cascaded instance and two optional Guid parameters.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System;


namespace em.wasm.Components
{
    public partial class ProizvodAddEdit_Dialog
    {
        /// <summary>
        /// Supplied by the enclosing MudBlazor dialog; it stays null when the component is rendered
        /// outside one.
        /// </summary>
        [CascadingParameter] private MudDialogInstance MudDialog { get; set; }

     

        [Parameter]
        public Guid? osnovniProizvodId { get; set; }
        [Parameter]
        public Guid? proizvodId { get; set; }




    }
}

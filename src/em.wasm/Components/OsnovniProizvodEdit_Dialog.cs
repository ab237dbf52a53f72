/*
 * Shows the product edit component inside a MudBlazor dialog and passes this component's id
 * parameter on to it. The dialog has no fields or buttons of its own, so all editing behaviour
 * lives in the inner component.
 */
using em.wasm.Models.Sifrarnici;
using MudBlazor;
using MudBlazor.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using em.wasm.Models;
using em.wasm.Services;
using Microsoft.AspNetCore.Components.Authorization;
#pragma warning disable 1591

namespace em.wasm.Components
{
    public class OsnovniProizvodEdit_Dialog : ComponentBase
    {
        [CascadingParameter] MudDialogInstance MudDialog { get; set; }

        [Parameter]
        public Guid id { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDialog>(0);
            builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
            {
                content.OpenComponent<OsnovniProizvodEditComponent>(2);
                // The inner component takes a nullable Guid, so the id is converted here. The cast
                // always yields a value: Guid.Empty when no id was supplied, never null.
                content.AddAttribute(3, "id", (Guid?)id);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}

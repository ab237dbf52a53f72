/*
 * Routes both an edit address with a GUID and an add address without one to a small MudBlazor
 * container holding OsnovniProizvodEditComponent, which gets the nullable route id as is. After
 * parameters are set, a non-null id is copied into Id, so Id stays Guid.Empty until an id is
 * present.
 */
using System;
using System.Threading.Tasks;
using em.wasm.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;

namespace em.wasm.Pages.OsnovniProizvodiPages
{
    [Authorize]
    [Route("/osnovniproizvodieditpage/{id:guid}")]
    [Route("/osnovniproizvodiadd")]
    public class OsnovniProizvodEditPage : ComponentBase
    {
        /// <summary>
        /// Filled from the {id:guid} segment and null on the add route.
        /// </summary>
        [Parameter]
        public Guid? id { get; set; }

        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        public Guid Id { get; set; } = Guid.Empty;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudContainer>(0);
            builder.AddAttribute(1, "MaxWidth", MaxWidth.Small);
            builder.AddAttribute(2, "Class", "mt-8");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<OsnovniProizvodEditComponent>(4);
                content.AddAttribute(5, "id", id);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            if (id != null)
            {
                // The null check above means this cast never throws.
                Id = (Guid)id;
            }
        }
    }
}

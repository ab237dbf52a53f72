/*
 * Hosts the product add/edit form in an extra-small container and passes it the two GUIDs from the
 * route. Blazor binds the route segments to the nullable parameters. OnParametersSetAsync copies
 * any present values into the non-nullable properties, and the next render passes those properties
 * to ProizvodAddEditComponent. The page keeps no other state of its own.
 */
using System;
using System.Threading.Tasks;
using em.wasm.Components;
using em.wasm.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;

namespace em.wasm.Pages.ProizvodiPages
{
    [Authorize]
    [Route("/proizvodaddeditpage/osnovniproizvod/{osnovniProizvodId:guid}/proizvod/{proizvodId:guid}")]
    public class ProizvodAddEditPage : ComponentBase
    {
        [Inject] private AppNavigation AppNavigation { get; set; }
        [Inject] private IPorezniRazredStore PorezniRazredStore { get; set; }
        [Inject] private IGrupaStore GrupaStore { get; set; }
        [Inject] private ICjenikStore CjenikStore { get; set; }
        [Inject] private IStatusProizvodaStore StatusProizvodaStore { get; set; }
        [Inject] private IProizvodjacStore ProizvodjacStore { get; set; }
        [Inject] private IJedinicaMjereStore JedinicaMjereStore { get; set; }
        [Inject] private IKatalogStore KatalogStore { get; set; }
        [Inject] private IProizvodStore ProizvodStore { get; set; }
        [Inject] private IOsnovniProizvodStore OsnovniProizvodStore { get; set; }
        [Inject] private IJSRuntime JSRuntime { get; set; }

        /// <summary>
        /// Filled from the route. Because of the :guid constraints, a matching URL supplies both
        /// values, so they are null only if they are set some other way.
        /// </summary>
        [Parameter] public Guid? osnovniProizvodId { get; set; }
        [Parameter] public Guid? proizvodId { get; set; }

        /// <summary>
        /// These start as Guid.Empty, and the child receives that value if the matching parameter
        /// never carries one.
        /// </summary>
        public Guid OsnovniProizvodId { get; set; } = Guid.Empty;
        public Guid Id { get; set; } = Guid.Empty;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudContainer>(0);
            builder.AddAttribute(1, "MaxWidth", MaxWidth.ExtraSmall);
            builder.AddAttribute(2, "Class", "mt-8");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<ProizvodAddEditComponent>(4);
                // The value passed here is never null. Before an id is routed it is Guid.Empty.
                childBuilder.AddAttribute(5, "proizvodId", (Guid?)Id);
                childBuilder.AddAttribute(6, "osnovniProizvodId", (Guid?)OsnovniProizvodId);
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
      
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            // A null parameter leaves the earlier value in place instead of resetting it to
            // Guid.Empty.
            if (osnovniProizvodId.HasValue)
            {
                OsnovniProizvodId = osnovniProizvodId.Value;
            }
            
            if (proizvodId.HasValue)
            {
                Id = proizvodId.Value;
            }
        }
    }
}

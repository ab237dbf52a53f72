/*
 * Serves /proizvodi to authorized users by rendering only the product list component with a page
 * size of 25. It keeps no state, and its initialization and disposal hooks do nothing.
 */
using System;
using em.wasm.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace em.wasm.Pages.ProizvodiPages
{
    [Authorize]
    [Route("/proizvodi")]
    public class ProizvodListPage : ComponentBase, IDisposable
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ProizvodiListComponent>(0);
            builder.AddAttribute(1, "PageSize", 25);
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
        }

        public void Dispose()
        {
        }
    }
}

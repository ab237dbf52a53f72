/*
 * Serves /osnovniproizvodi to signed-in users by rendering OsnovniProizvodiListComponent with a
 * PageSize of 25; the init and dispose hooks are empty.
 */
using System;
using em.wasm.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace em.wasm.Pages.OsnovniProizvodiPages
{
    [Authorize]
    [Route("/osnovniproizvodi")]
    public class OsnovniProizvodListPage : ComponentBase, IDisposable
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<OsnovniProizvodiListComponent>(0);
            // The attribute name must match a parameter on the component, or Blazor throws when it
            // sets parameters.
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

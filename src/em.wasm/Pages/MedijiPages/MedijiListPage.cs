/*
 * Page routed at /mediji and marked [Authorize]; its hand-written render tree holds only
 * MedijiListComponent, opened with sequence 0 and given no parameters.
 */
using em.wasm.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace em.wasm.Pages.MedijiPages
{
    [Route("/mediji")]
    [Authorize]
    public class MedijiListPage : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MedijiListComponent>(0);
            builder.CloseComponent();
        }
    }
}

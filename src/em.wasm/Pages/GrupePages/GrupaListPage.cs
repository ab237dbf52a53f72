/*
 * Page routed at /grupe and marked [Authorize]; its hand-written render tree holds only
 * GrupeListComponent, opened with sequence 0 and given no parameters.
 */
using em.wasm.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace em.wasm.Pages.GrupePages
{
    [Route("/grupe")]
    [Authorize]
    public class GrupaListPage : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GrupeListComponent>(0);
            builder.CloseComponent();
        }
    }
}

/*
 * Page routed at /poreznestope and marked [Authorize]; its hand-written render tree holds only
 * PorezneStopeListComponent, opened with sequence 0 and given no parameters.
 */
using em.wasm.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace em.wasm.Pages.PorezneStopePages
{
    [Route("/poreznestope")]
    [Authorize]
    public class PorezneStopeListPage : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PorezneStopeListComponent>(0);
            builder.CloseComponent();
        }
    }
}

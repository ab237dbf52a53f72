/*
 * Page routed at /cjenici and marked [Authorize]; its hand-written render tree holds only
 * CjenikListComponent, opened with sequence 0 and given no parameters.
 */
using em.wasm.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace em.wasm.Pages.CjeniciPages
{
    [Route("/cjenici")]
    [Authorize]
    public class CjenikListPage : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CjenikListComponent>(0);
            builder.CloseComponent();
        }
    }
}

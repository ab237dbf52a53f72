/*
 * Page routed at /katalozi and marked [Authorize]; its hand-written render tree holds only
 * KatalogListComponent, opened with sequence 0 and given no parameters.
 */
using em.wasm.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace em.wasm.Pages.KataloziPages
{
    [Route("/katalozi")]
    [Authorize]
    public class KatalogListPage : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<KatalogListComponent>(0);
            builder.CloseComponent();
        }
    }
}

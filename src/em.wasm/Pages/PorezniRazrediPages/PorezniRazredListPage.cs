/*
 * Page routed at /poreznirazredi and marked [Authorize]; its hand-written render tree holds only
 * PorezniRazrediListComponent, opened with sequence 0 and given no parameters.
 */
using em.wasm.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace em.wasm.Pages.PorezniRazrediPages
{
    [Route("/poreznirazredi")]
    [Authorize]
    public class PorezniRazredListPage : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PorezniRazrediListComponent>(0);
            builder.CloseComponent();
        }
    }
}

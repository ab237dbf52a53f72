/*
 * Page routed at /proizvodjaci and marked [Authorize]; its hand-written render tree holds only
 * ProizvodjaciListComponent, opened with sequence 0 and given no parameters.
 */
using em.wasm.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace em.wasm.Pages.ProizvodjaciPages
{
    [Route("/proizvodjaci")]
    [Authorize]
    public class ProizvodjaciListPage : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ProizvodjaciListComponent>(0);
            builder.CloseComponent();
        }
    }
}

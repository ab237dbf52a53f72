/*
 * Page routed at /statusiproizvoda and marked [Authorize]; its hand-written render tree holds only
 * StatusiProizvodaListComponent, opened with sequence 0 and given no parameters.
 */
using em.wasm.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace em.wasm.Pages.StatusiProizvodaPages
{
    [Route("/statusiproizvoda")]
    [Authorize]
    public class StatusListPage : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<StatusiProizvodaListComponent>(0);
            builder.CloseComponent();
        }
    }
}

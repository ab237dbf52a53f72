/*
 * Routable page at /jedinicemjera, marked to require an authorized user, whose whole rendered
 * output is a single JediniceMjeraListComponent with no parameters passed.
 */
using System;

using em.wasm.Services;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace em.wasm.Pages.JediniceMjeraPages
{
    [Route("/jedinicemjera")]
    [Authorize]
    public class JedinicaMjereListPage : ComponentBase, IDisposable
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // Sequence number 0 keys this frame for Blazor's render-tree diffing, and the opened
            // component must be closed on the next line before any other frame is added.
            __builder.OpenComponent<em.wasm.Components.JediniceMjeraListComponent>(0);
            __builder.CloseComponent();
        }

        [Inject]
        private IJedinicaMjereStore JedinicaMjereStore { get; set; } = default!;

        protected override void OnInitialized()
        {
        }

        public void Dispose()
        {
        }
    }
}

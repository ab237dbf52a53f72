/*
 * Renders the /mojprofil page for signed-in users as a flat, square, full-width MudPaper 400px
 * tall with padding, holding only an h4 "Moj profil" heading; the init and dispose hooks are
 * empty.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System;

namespace em.wasm.Pages.MojProfil
{
    [Authorize]
    [Route("/mojprofil")]
    public class MojProfilPage : ComponentBase, IDisposable
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals marking each call's place in the source, which
            // the renderer uses to diff renders, so keep them unique and unchanged.
            builder.OpenComponent<MudPaper>(0);
            builder.AddAttribute(1, "Height", "400px");
            builder.AddAttribute(2, "Width", "100%");
            builder.AddAttribute(3, "Square", true);
            builder.AddAttribute(4, "Elevation", 0);
            builder.AddAttribute(5, "Class", "pa-4");
            // Child content is a RenderFragment lambda writing to its own builder, so the heading
            // is emitted inside the paper.
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudText>(7);
                paper.AddAttribute(8, "Typo", Typo.h4);
                paper.AddAttribute(9, "ChildContent", (RenderFragment)(text =>
                {
                    text.AddContent(10, "Moj profil");
                }));
                paper.CloseComponent();
            }));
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

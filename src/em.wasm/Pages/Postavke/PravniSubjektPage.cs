/*
 * Renders the legal-entity details page at /pravnisubjekt for authorized users as a flat, square,
 * 400px-high panel with one h5 heading. The tree is written by hand with literal sequence numbers,
 * and the page holds no state.
 */
using System;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace em.wasm.Pages.Postavke;

[Authorize]
[Route("/pravnisubjekt")]
public class PravniSubjektPage : ComponentBase, IDisposable
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddAttribute(1, "Height", "400px");
        builder.AddAttribute(2, "Width", "100%");
        builder.AddAttribute(3, "Square", true);
        builder.AddAttribute(4, "Elevation", 0);
        builder.AddAttribute(5, "Class", "pa-4");
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(paperBuilder =>
        {
            paperBuilder.OpenComponent<MudText>(7);
            paperBuilder.AddAttribute(8, "Typo", Typo.h5);
            paperBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(textBuilder =>
            {
                textBuilder.AddContent(10, "Podaci o pravnom subjektu");
            }));
            paperBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override void OnInitialized()
    {
    }

    /// <summary>
    /// Present only to satisfy IDisposable; the page holds no subscriptions or resources to
    /// release.
    /// </summary>
    public void Dispose()
    {
    }
}

/*
 * Layout for visitors who are not logged in: by inheriting LoginLayout it renders no navigation
 * drawer, and it replaces the app bar with the title followed by one button per entry in linkovi.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace em.wasm.Shared
{
    /// <summary>
    /// Layout početne stranice za neprijavljene: linkovi na stranice početne i prijavu.
    /// </summary>
    public class HomePageLayout : LoginLayout
    {
        private static readonly (string Naziv, string Href)[] linkovi =
        {
            ("Što je e-mozak", "/homepage/sto-je-e-mozak"),
            ("Registracija i prijava", "/homepage/registracija-i-prijava"),
            ("Prijava", "/Login"),
        };

        protected override void RenderAppBar(RenderTreeBuilder builder)
        {
            RenderNaslov(builder);
            foreach (var link in linkovi)
            {
                // Sequences start at 10 so they stay above the 5 to 9 that RenderNaslov writes
                // into the same builder; repeating them on each loop pass lets Blazor match
                // buttons by order.
                builder.OpenComponent<MudButton>(10);
                builder.AddAttribute(11, "Href", link.Href);
                builder.AddAttribute(12, "Color", Color.Inherit);
                builder.AddAttribute(13, "ChildContent", (RenderFragment)(text => text.AddContent(14, link.Naziv)));
                builder.CloseComponent();
            }
        }
    }
}

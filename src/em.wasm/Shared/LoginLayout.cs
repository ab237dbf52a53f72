using Microsoft.AspNetCore.Components.Rendering;

namespace em.wasm.Shared
{
    /// <summary>
    /// Layout stranica prijave i registracije: bez izbornika.
    /// </summary>
    public class LoginLayout : MainLayout
    {
        protected override void RenderAppBar(RenderTreeBuilder builder) => RenderNaslov(builder);

        protected override void RenderIzbornik(RenderTreeBuilder builder)
        {
        }
    }
}

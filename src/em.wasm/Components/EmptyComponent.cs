/*
 * Placeholder for an empty result: a flat MudPaper laid out as a centred column, holding a large
 * outlined inbox icon above TitleText as an h6 heading.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace em.wasm.Components
{
    public enum EmVariant { EmVariant1 }

    /// <summary>
    /// Prikaz kad nema podataka za prikazati.
    /// </summary>
    public class EmptyComponent : ComponentBase
    {
        [Parameter] public EmVariant Variant { get; set; } = EmVariant.EmVariant1;
        /// <summary>
        /// TitleText is added as text content, so any markup in it is shown literally rather than
        /// rendered.
        /// </summary>
        [Parameter] public string TitleText { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddAttribute(1, "Elevation", 0);
            builder.AddAttribute(2, "Class", "d-flex flex-column align-center pa-8");
            // The child content is built in nested fragments. The sequence numbers continue across
            // these fragments, so every frame in this component has its own fixed number.
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudIcon>(4);
                paper.AddAttribute(5, "Icon", Icons.Material.Outlined.Inbox);
                paper.AddAttribute(6, "Size", Size.Large);
                paper.CloseComponent();
                paper.OpenComponent<MudText>(7);
                paper.AddAttribute(8, "Typo", Typo.h6);
                paper.AddAttribute(9, "ChildContent", (RenderFragment)(text => text.AddContent(10, TitleText)));
                paper.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}

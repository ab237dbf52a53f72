/*
 * Holds the open or closed state of a titled block of child content; Toggle flips it, and
 * NavMenuCssClass maps it to an icon class.
 */
using Microsoft.AspNetCore.Components;

namespace em.wasm.Components
{
    public partial class EmCollapsibleComponent : ComponentBase
    {

        #region Corapsible component

        [Parameter] public RenderFragment ChildContent { get; set; }

        [Parameter] public bool Collapsed { get; set; } = false;

        [Parameter] public string Title { get; set; }

        private bool collapseNavMenu = true;

        private string NavMenuCssClass => Collapsed ? "oi oi-menu" : "oi oi-check";

        private string ActionText => Collapsed ? Title : Title;

        private void Toggle()
        {
            // Both flags flip together, so with their defaults of false and true they always stay
            // opposite.
            Collapsed = !Collapsed;
            collapseNavMenu = !collapseNavMenu;
        }
        #endregion
    }
}

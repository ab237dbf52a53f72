/*
 * Collects the tab pages that register themselves and tracks which one is active, so buttons can
 * be marked and the chosen page shown.
 */
using Microsoft.AspNetCore.Components;


namespace em.wasm.Components
{

    public partial class TabControl : ComponentBase
    {
        [Parameter]
        public RenderFragment Tabs { get; set; }

        [Parameter]
        public RenderFragment<TabPage> TabTextTemplate { get; set; }

        List<TabPage> Pages = new List<TabPage>();
        public TabPage ActivePage { get; set; }

        internal void AddPage(TabPage page)
        {
            Pages.Add(page);
            // Only the first registered page becomes active by default; later pages leave the
            // selection alone.
            if (Pages.Count == 1)
            {
                ActivePage = page; 
            }

            // Re-renders so each newly registered page appears.
            StateHasChanged();
        }
        private string GetButtonClass(TabPage page)
        {
            return page == ActivePage ? "active" : "";
        }

        void ActivatePage(TabPage page)
        {
            ActivePage = page;
        }
    }
}

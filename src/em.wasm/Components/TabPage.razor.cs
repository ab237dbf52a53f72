/*
 * A tab page locates its enclosing TabControl through a cascading parameter and registers itself
 * there once, during initialization.
 */
using Microsoft.AspNetCore.Components;


namespace em.wasm.Components
{

    public partial class TabPage : ComponentBase
    {

        [CascadingParameter] TabControl Parent { get; set; }

        [Parameter] public RenderFragment ChildContent { get; set; }

        [Parameter] public string Text { get; set; }

        protected override void OnInitialized()
        {
            // Fails fast when no TabControl cascades down, because registration depends on it.
            if (Parent == null)
            {
                throw new ArgumentException("TabPage mora biti unutar TabControl taga.", "Parent");
            }

            base.OnInitialized();
            Parent.AddPage(this);
        }
    }
}

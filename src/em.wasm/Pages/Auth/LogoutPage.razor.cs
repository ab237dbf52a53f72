/*
 * Signs the user out as soon as the /Logout route initializes: it awaits the login service's
 * Logout, then navigates to the home page without a forced reload and without replacing the
 * history entry.
 */
using em.wasm.Auth;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.JSInterop;

namespace em.wasm.Pages.Auth
{
    [Route("/Logout")]
    public class LogoutPage: ComponentBase
    {
        [Inject] private NavigationManager navigationManager { get; set; } = null!;
        [Inject] private ILoginService loginService { get; set; } = null!;

        protected override async Task OnInitializedAsync()
        {
            await loginService.Logout();
            navigationManager.NavigateTo("/homepage/index", false, false);
        }
    }
}

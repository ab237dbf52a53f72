/*
 * Singleton wrapper that forwards a URL to the injected NavigationManager with default navigation
 * options.
 */
using Microsoft.AspNetCore.Components;

namespace em.wasm.Services
{
    /// <summary>
    /// Navigacija aplikacije preko NavigationManager-a.
    /// </summary>
    public class AppNavigation
    {
        private readonly NavigationManager _navigationManager;

        public AppNavigation(NavigationManager navigationManager)
        {
            _navigationManager = navigationManager;
        }

        public void NavigateTo(string url)
        {
            _navigationManager.NavigateTo(url);
        }
    }
}

/*
 * Root layout built in C# instead of markup: it renders the MudBlazor providers, an app bar, a
 * navigation drawer and the main area where the loading bar, the queued messages and then the page
 * Body appear. Subclasses change only the app bar and drawer by overriding RenderAppBar and
 * RenderIzbornik. On initialization it subscribes to both IMessagingService events and re-renders
 * through InvokeAsync; Dispose removes the handlers so the singleton service stops holding the
 * layout.
 */
using em.wasm.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace em.wasm.Shared
{
    /// <summary>
    /// Glavni layout: traka aplikacije, izbornik svih lista, poruke i indikator učitavanja iz IMessagingService.
    /// </summary>
    public class MainLayout : LayoutComponentBase, IDisposable
    {
        /// <summary>
        /// Injected after construction, so it is usable only from OnInitialized on; null! quiets
        /// nullable warnings until then.
        /// </summary>
        [Inject] private IMessagingService _messageServices { get; set; } = null!;

        /// <summary>
        /// Starts open; the menu button toggles it, and the drawer reports its own changes through
        /// OpenChanged.
        /// </summary>
        private bool drawerOpen = true;

        /// <summary>
        /// Href values are relative to the base URI; the empty string is the home page.
        /// </summary>
        private static readonly (string Naziv, string Href, string Icon)[] izbornik =
        {
            ("Početna", "", Icons.Material.Filled.Dashboard),
            ("Osnovni proizvodi", "osnovniproizvodi", Icons.Material.Filled.Inventory),
            ("Proizvodi", "proizvodi", Icons.Material.Filled.Inventory2),
            ("Katalozi", "katalozi", Icons.Material.Filled.MenuBook),
            ("Cjenici", "cjenici", Icons.Material.Filled.Euro),
            ("Grupe", "grupe", Icons.Material.Filled.Category),
            ("Jedinice mjera", "jedinicemjera", Icons.Material.Filled.Straighten),
            ("Statusi proizvoda", "statusiproizvoda", Icons.Material.Filled.Flag),
            ("Porezni razredi", "poreznirazredi", Icons.Material.Filled.AccountBalance),
            ("Porezne stope", "poreznestope", Icons.Material.Filled.Percent),
            ("Proizvođači", "proizvodjaci", Icons.Material.Filled.Factory),
            ("Mediji", "mediji", Icons.Material.Filled.PermMedia),
            ("Moj profil", "mojprofil", Icons.Material.Filled.Person),
            ("Postavke", "postavke", Icons.Material.Filled.Settings),
            ("Pravni subjekt", "pravnisubjekt", Icons.Material.Filled.Business),
            ("Odjava", "Logout", Icons.Material.Filled.Logout),
        };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // MudBlazor needs these providers once in the tree for theming, popovers, dialogs and
            // snackbars to work.
            builder.OpenComponent<MudThemeProvider>(0);
            builder.CloseComponent();
            builder.OpenComponent<MudPopoverProvider>(1);
            builder.CloseComponent();
            builder.OpenComponent<MudDialogProvider>(2);
            builder.CloseComponent();
            builder.OpenComponent<MudSnackbarProvider>(3);
            builder.CloseComponent();

            builder.OpenComponent<MudLayout>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(layout =>
            {
                layout.OpenComponent<MudAppBar>(6);
                layout.AddAttribute(7, "Elevation", 1);
                // The virtual method itself is the RenderFragment, so the app bar shows whatever
                // the runtime type overrides.
                layout.AddAttribute(8, "ChildContent", (RenderFragment)RenderAppBar);
                layout.CloseComponent();

                // Rendered straight into the layout, not inside the app bar; LoginLayout overrides
                // it with nothing.
                RenderIzbornik(layout);

                layout.OpenComponent<MudMainContent>(9);
                layout.AddAttribute(10, "ChildContent", (RenderFragment)(main =>
                {
                    // Read on each render; OnLoadIndicatorChange queues the render that shows or
                    // hides the bar.
                    if (_messageServices.ShowLoadingIndicator)
                    {
                        main.OpenComponent<MudProgressLinear>(11);
                        main.AddAttribute(12, "Color", Color.Primary);
                        main.AddAttribute(13, "Indeterminate", true);
                        main.CloseComponent();
                    }
                    main.OpenComponent<MudContainer>(14);
                    main.AddAttribute(15, "MaxWidth", MaxWidth.False);
                    main.AddAttribute(16, "Class", "mt-4");
                    main.AddAttribute(17, "ChildContent", (RenderFragment)(container =>
                    {
                        container.OpenElement(17, "div");
                        // ToList enumerates a copy, so a change to the service's list cannot break
                        // this loop.
                        foreach (var poruka in _messageServices.Messages.ToList())
                        {
                            container.OpenComponent<MudAlert>(18);
                            container.AddAttribute(19, "Severity", poruka.MessageType switch
                            {
                                EmMessageType.Error => Severity.Error,
                                EmMessageType.Warning => Severity.Warning,
                                EmMessageType.Success => Severity.Success,
                                _ => Severity.Info
                            });
                            container.AddAttribute(20, "Dense", true);
                            container.AddAttribute(21, "Class", "mb-2");
                            container.AddAttribute(22, "ChildContent", (RenderFragment)(text => text.AddContent(23, poruka.Message)));
                            container.CloseComponent();
                        }
                        container.CloseElement();
                        // Messages sit above the page content, inside the same container.
                        container.AddContent(24, Body);
                    }));
                    main.CloseComponent();
                }));
                layout.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Default app bar: a menu button toggling drawerOpen, then the title; sequences 0 to 4
        /// leave 5 to 9 to RenderNaslov in the same builder.
        /// </summary>
        protected virtual void RenderAppBar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudIconButton>(0);
            builder.AddAttribute(1, "Icon", Icons.Material.Filled.Menu);
            builder.AddAttribute(2, "Color", Color.Inherit);
            builder.AddAttribute(3, "Edge", Edge.Start);
            // Created with this layout as receiver, so the layout re-renders after the click and
            // the drawer gets the new Open value.
            builder.AddAttribute(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => drawerOpen = !drawerOpen));
            builder.CloseComponent();
            RenderNaslov(builder);
        }

        /// <summary>
        /// Static and shared by all layouts: writes the title, then a MudSpacer that pushes
        /// anything rendered after it to the right end of the bar.
        /// </summary>
        protected static void RenderNaslov(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(5);
            builder.AddAttribute(6, "Typo", Typo.h6);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(text => text.AddContent(8, "e-Mozak manager")));
            builder.CloseComponent();
            builder.OpenComponent<MudSpacer>(9);
            builder.CloseComponent();
        }

        protected virtual void RenderIzbornik(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDrawer>(0);
            builder.AddAttribute(1, "Open", drawerOpen);
            // Keeps drawerOpen in step when MudDrawer changes its open state itself, so the next
            // toggle starts from the real state.
            builder.AddAttribute(2, "OpenChanged", EventCallback.Factory.Create<bool>(this, open => drawerOpen = open));
            builder.AddAttribute(3, "ClipMode", DrawerClipMode.Always);
            builder.AddAttribute(4, "Elevation", 1);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(drawer =>
            {
                drawer.OpenComponent<MudNavMenu>(6);
                drawer.AddAttribute(7, "ChildContent", (RenderFragment)(menu =>
                {
                    foreach (var stavka in izbornik)
                    {
                        menu.OpenComponent<MudNavLink>(8);
                        menu.AddAttribute(9, "Href", stavka.Href);
                        menu.AddAttribute(10, "Icon", stavka.Icon);
                        // Example: the home entry has Href "", which as a prefix would match every
                        // page, so All makes it active only on the root, while "katalozi" stays
                        // active on any path starting with it.
                        menu.AddAttribute(11, "Match", stavka.Href == "" ? NavLinkMatch.All : NavLinkMatch.Prefix);
                        menu.AddAttribute(12, "ChildContent", (RenderFragment)(text => text.AddContent(13, stavka.Naziv)));
                        menu.CloseComponent();
                    }
                }));
                drawer.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Subscribes once per layout instance; the matching unsubscribe is in Dispose.
        /// </summary>
        protected override void OnInitialized()
        {
            _messageServices.OnMessageChanged += OnMessageChanged;
            _messageServices.OnLoadIndicatorChange += OnLoadIndicatorChange;
        }

        /// <summary>
        /// Both handlers ignore their arguments and only queue StateHasChanged through InvokeAsync,
        /// which runs it on the renderer's dispatcher whatever context raised the event.
        /// </summary>
        private void OnMessageChanged(object sender, List<EmMessageObject> poruke) => InvokeAsync(StateHasChanged);

        private void OnLoadIndicatorChange(object sender, string poruka) => InvokeAsync(StateHasChanged);

        /// <summary>
        /// Without this the singleton messaging service keeps references to a discarded layout and
        /// calls StateHasChanged on it.
        /// </summary>
        public void Dispose()
        {
            _messageServices.OnMessageChanged -= OnMessageChanged;
            _messageServices.OnLoadIndicatorChange -= OnLoadIndicatorChange;
        }
    }
}

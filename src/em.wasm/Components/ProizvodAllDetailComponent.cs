/*
 * Renders the detail view of one product as a hand-built Blazor render tree, drawing its data from
 * an injected product store rather than loading it directly. On initialization the component
 * subscribes to the store's loading-indicator and detail-changed events and seeds its local fields
 * from any detail the store already holds. When the ProizvodId parameter names a product other
 * than the cached one, it asks the store to fetch it; the store's events then update the local
 * fields and the loading flag, and the parent is told through OnProizvodUcitan. A header toggle
 * switches between a tabbed layout and a tile grid, and Dispose removes both event subscriptions.
 */
#pragma warning disable 1591

namespace em.wasm.Components
{
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
    using Microsoft.JSInterop;
    using MudBlazor;
    using em.wasm;
    using em.wasm.Models.Sifrarnici;
    using em.wasm.Services;
    using static System.Net.Mime.MediaTypeNames;

    [Authorize]
    public class ProizvodAllDetailComponent : ComponentBase, IDisposable
    {
        [Inject] private IOsnovniProizvodStore OsnovniProizvodStore { get; set; }
        [Inject] private IProizvodStore ProizvodStore { get; set; }
        [Inject] private AppNavigation AppNavigation { get; set; }

        /// <summary>
        /// Stays at -1 until the tab strip reports a panel change through AktiviranTab; it is only
        /// written, never read when rendering.
        /// </summary>
        public int activeTabIndex { get; set; } = -1;
        /// <summary>
        /// Filled by the reference capture in PrikazUTabovima, so it stays null until the tabbed
        /// layout has rendered at least once.
        /// </summary>
        private MudTabs ProizvodTabs;

        private OsnovniProizvodSimpleResponse osnovniProizvod = new OsnovniProizvodSimpleResponse();
        private ProizvodResponse proizvod;
        /// <summary>
        /// Starts true so that the first render shows skeletons and spinners; afterwards it changes
        /// in OnParametersSetAsync (no load needed) or in OnStoreLoadingChange (store reports
        /// detail loading).
        /// </summary>
        public bool IsLoadingNow { get; set; } = true;

        [Parameter] public Guid ProizvodId { get; set; }
        [Parameter] public EventCallback<Guid> OnProizvodUcitan { get; set; }

        protected override void OnInitialized()
        {
            // podesi onchange listenera za loadanje indikatora
            ProizvodStore.OnStoreLoadingIndicatorChanged += OnStoreLoadingChange;
            // podesi onchange listenera za loadanje
            ProizvodStore.OnDetailStateChanged += OnDetailStateChanges;

            // Reusing the store's current detail lets the first render show data right away when
            // the same product was already loaded.
            if (ProizvodStore.detail != null)
            {
                proizvod = ProizvodStore.detail;
                osnovniProizvod = ProizvodStore.detail.OsnovniProizvod;
            }
            else
            {
                // Empty objects keep render code from dereferencing null fields before the store
                // delivers a detail.
                proizvod = new ProizvodResponse();
                osnovniProizvod = new OsnovniProizvodSimpleResponse();
            }
        }


        /// <summary>
        /// False selects the tile grid and true the tab strip; flipped only by TabsOrTale.
        /// </summary>
        private bool ViewInTab { get; set; } = false;

        protected async override Task OnParametersSetAsync()
        {
            // The null-conditional makes a missing store detail count as a different id, so a
            // non-empty id always triggers a load in that case. Example: ProizvodId equals the
            // cached detail's Id, so no request is made and the spinners are turned off
            // immediately.
            if ((ProizvodId != Guid.Empty) && (ProizvodId != ProizvodStore.detail?.Id))
            {
                // The await does not set IsLoadingNow; the flag and the displayed data change
                // through the store's events raised while this call runs.
                await PrimiDetalj();
            }
            else
            {
                IsLoadingNow = false;
            }
        }


        #region Prikaz

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // With no product selected only the empty-state component is rendered, and the early
            // return skips the header and both layouts.
            if (ProizvodId == Guid.Empty)
            {
                builder.OpenComponent<EmptyComponent>(0);
                builder.AddAttribute(1, "Variant", EmVariant.EmVariant1);
                builder.AddAttribute(2, "TitleText", "Ups ... nema podataka ili izvor nije izabran");
                builder.CloseComponent();
                return;
            }

            // The name and code header appears only when the variation suffix is set; while
            // loading it shows two skeleton rows of 38px and 18px instead.
            if (proizvod.NazivProizvodaSufix != null)
            {
                if (IsLoadingNow)
                {
                    builder.AddContent(3, SkeletonRed("d-flex flex-row py-0 align-center", "38px", "40%"));
                    builder.AddContent(4, SkeletonRed("d-flex flex-row py-0 align-center mb-2", "18px", "10%"));
                }
                else
                {
                    builder.AddContent(5, ZaglavljeNaziv());
                    builder.AddContent(6, ZaglavljeSifra());
                }
            }

            if (ViewInTab)
            {
                builder.AddContent(7, PrikazUTabovima());
            }
            else
            {
                builder.AddContent(8, PrikazUPlocicama());
            }
        }

        /// <summary>
        /// Draws one skeleton row: a fixed 25px block followed by a wave-animated block of the
        /// given width, both at the given height.
        /// </summary>
        private RenderFragment SkeletonRed(string klasa, string visina, string sirina) => builder =>
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddAttribute(1, "Elevation", 0);
            builder.AddAttribute(2, "Class", klasa);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(red =>
            {
                red.OpenComponent<MudSkeleton>(4);
                red.AddAttribute(5, "Width", "25px");
                red.AddAttribute(6, "Height", visina);
                red.CloseComponent();
                red.OpenComponent<MudSkeleton>(7);
                red.AddAttribute(8, "Class", "mx-1");
                red.AddAttribute(9, "Animation", Animation.Wave);
                red.AddAttribute(10, "Width", sirina);
                red.AddAttribute(11, "Height", visina);
                red.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Builds the header row: icon, base-product name and variation name each with a tooltip, a
        /// spacer that pushes the layout toggle to the right, and the toggle button itself.
        /// </summary>
        private RenderFragment ZaglavljeNaziv() => builder =>
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddAttribute(1, "Elevation", 0);
            builder.AddAttribute(2, "Class", "d-flex flex-row py-0 align-center");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(red =>
            {
                red.OpenComponent<MudIcon>(4);
                red.AddAttribute(5, "Icon", Icons.Material.Outlined.AccountBox);
                red.AddAttribute(6, "Color", Color.Default);
                red.CloseComponent();

                red.OpenComponent<MudPaper>(7);
                red.AddAttribute(8, "Class", "d-flex ma-0 pa-0 mx-2");
                red.AddAttribute(9, "Elevation", 0);
                red.AddAttribute(10, "ChildContent", (RenderFragment)(nazivi =>
                {
                    nazivi.AddContent(11, NazivSaOpisom(Color.Secondary, null, "Naziv osnovnog proizvoda", osnovniProizvod.Naziv));
                    nazivi.AddContent(12, NazivSaOpisom(Color.Primary, "ml-1", "Naziv varijacije proizvoda", proizvod.NazivProizvodaSufix));
                }));
                red.CloseComponent();

                red.OpenComponent<MudSpacer>(13);
                red.CloseComponent();

                // The button offers the layout that is not currently shown; for example, with
                // ViewInTab false it shows the tab icon with the tooltip "Tabovi".
                if (ViewInTab)
                {
                    red.AddContent(14, GumbPrikaza("Pločice", Icons.Material.Outlined.Apps));
                }
                else
                {
                    red.AddContent(15, GumbPrikaza("Tabovi", Icons.Material.Outlined.Tab));
                }
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Renders one h5 name in the given color, wrapped in a tooltip that carries the
        /// description text.
        /// </summary>
        private RenderFragment NazivSaOpisom(Color boja, string klasa, string opis, string naziv) => builder =>
        {
            builder.OpenComponent<MudText>(0);
            builder.AddAttribute(1, "Typo", Typo.h5);
            builder.AddAttribute(2, "Color", boja);
            // Class is added only when given; the sequence numbers stay fixed either way, so the
            // Blazor diff still lines up between renders.
            if (klasa != null)
            {
                builder.AddAttribute(3, "Class", klasa);
            }
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(tekst =>
            {
                tekst.OpenComponent<MudTooltip>(5);
                tekst.AddAttribute(6, "Text", opis);
                tekst.AddAttribute(7, "ChildContent", (RenderFragment)(sadrzaj => sadrzaj.AddContent(8, naziv)));
                tekst.CloseComponent();
            }));
            builder.CloseComponent();
        };

        private RenderFragment GumbPrikaza(string opis, string ikona) => builder =>
        {
            builder.OpenComponent<MudTooltip>(0);
            builder.AddAttribute(1, "Text", opis);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(gumb =>
            {
                gumb.OpenComponent<MudIconButton>(3);
                // Because the callback is created with this component as receiver, Blazor
                // re-renders the component after TabsOrTale returns, which is why the toggle
                // itself never calls StateHasChanged.
                gumb.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, TabsOrTale));
                gumb.AddAttribute(5, "Icon", ikona);
                gumb.AddAttribute(6, "Color", Color.Primary);
                gumb.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Second header row showing the product's BarcodeOrCode value as a subtitle next to an
        /// icon.
        /// </summary>
        private RenderFragment ZaglavljeSifra() => builder =>
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddAttribute(1, "Elevation", 0);
            builder.AddAttribute(2, "Class", "d-flex flex-row py-0 align-center mb-3");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(red =>
            {
                red.OpenComponent<MudIcon>(4);
                red.AddAttribute(5, "Icon", Icons.Material.Outlined.LocalOffer);
                red.AddAttribute(6, "Color", Color.Default);
                red.CloseComponent();
                red.OpenComponent<MudText>(7);
                red.AddAttribute(8, "Typo", Typo.subtitle2);
                red.AddAttribute(9, "Class", "mx-2");
                red.AddAttribute(10, "ChildContent", (RenderFragment)(tekst => tekst.AddContent(11, proizvod.BarcodeOrCode)));
                red.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Tab layout with five panels; each panel's content goes through UcitavanjeIli, so it
        /// shows a 250px spinner area while the detail is loading.
        /// </summary>
        private RenderFragment PrikazUTabovima() => builder =>
        {
            builder.OpenComponent<MudTabs>(0);
            // Panel changes are reported back to AktiviranTab, which only records the index.
            builder.AddAttribute(1, "ActivePanelIndexChanged", EventCallback.Factory.Create<int>(this, AktiviranTab));
            builder.AddAttribute(2, "Elevation", 4);
            builder.AddAttribute(3, "Rounded", true);
            builder.AddAttribute(4, "Color", Color.Secondary);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(paneli =>
            {
                paneli.AddContent(6, TabPanel("Cijene", "pn_1",
                    Odjeljak("pa-2 mt-4", UcitavanjeIli("250px", CijeneSadrzaj()))));
                paneli.AddContent(7, TabPanel("Grupe", "pn_2",
                    UcitavanjeIli("250px", Odjeljak("pa-2 mt-4", UcitavanjeIli("250px", GrupeSadrzaj())))));
                paneli.AddContent(8, TabPanel("Mjere", "pn_3",
                    Odjeljak("pa-2 mt-2", UcitavanjeIli("250px", MjereSadrzaj()))));
                paneli.AddContent(9, TabPanel("Porezi", "pn_4",
                    UcitavanjeIli("250px", Odjeljak("pa-2 mt-4", UcitavanjeIli("250px", PoreziSadrzaj())))));
                paneli.AddContent(10, TabPanel("Ostalo", "pn_5",
                    Odjeljak("pa-2 mt-4", UcitavanjeIli("250px", BrisanjeSadrzaj()))));
            }));
            // Captures the MudTabs instance so SelektirajTabByIndex can switch panels from code.
            builder.AddComponentReferenceCapture(11, tabs => ProizvodTabs = (MudTabs)tabs);
            builder.CloseComponent();
        };

        /// <summary>
        /// Tile layout with four cards whose md widths are 8, 4, 4 and 8, giving two rows of 12
        /// columns on medium screens; on xs, sm and xl every card takes the full width. The delete
        /// section exists only in the tab layout.
        /// </summary>
        private RenderFragment PrikazUPlocicama() => builder =>
        {
            builder.OpenComponent<MudContainer>(0);
            builder.AddAttribute(1, "Class", "mt-4 px-1");
            builder.AddAttribute(2, "Elevation", "0");
            builder.AddAttribute(3, "MaxWidth", MaxWidth.False);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(kontejner =>
            {
                kontejner.OpenComponent<MudGrid>(5);
                kontejner.AddAttribute(6, "Spacing", 1);
                kontejner.AddAttribute(7, "ChildContent", (RenderFragment)(mreza =>
                {
                    mreza.AddContent(8, Kartica(8, UcitavanjeIli("80%", CijeneSadrzaj())));
                    mreza.AddContent(9, Kartica(4, UcitavanjeIli("80%", GrupeSadrzaj())));
                    mreza.AddContent(10, Kartica(4, UcitavanjeIli("250px", MjereSadrzaj())));
                    mreza.AddContent(11, Kartica(8, UcitavanjeIli("250px", PoreziSadrzaj())));
                }));
                kontejner.CloseComponent();
            }));
            builder.CloseComponent();
        };

        private RenderFragment TabPanel(string naslov, string id, RenderFragment sadrzaj) => builder =>
        {
            builder.OpenComponent<MudTabPanel>(0);
            builder.AddAttribute(1, "Text", naslov);
            builder.AddAttribute(2, "ID", id);
            builder.AddAttribute(3, "ChildContent", sadrzaj);
            builder.CloseComponent();
        };

        /// <summary>
        /// Wraps tab content in a full-width container holding one grid item that spans 12 columns
        /// at every breakpoint, inside a paper with scrolling overflow and the given class.
        /// </summary>
        private RenderFragment Odjeljak(string klasa, RenderFragment sadrzaj) => builder =>
        {
            builder.OpenComponent<MudContainer>(0);
            builder.AddAttribute(1, "MaxWidth", MaxWidth.False);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(kontejner =>
            {
                kontejner.OpenComponent<MudGrid>(3);
                kontejner.AddAttribute(4, "Spacing", 2);
                kontejner.AddAttribute(5, "Justify", Justify.FlexStart);
                kontejner.AddAttribute(6, "ChildContent", (RenderFragment)(mreza =>
                {
                    mreza.OpenComponent<MudItem>(7);
                    mreza.AddAttribute(8, "xs", 12);
                    mreza.AddAttribute(9, "sm", 12);
                    mreza.AddAttribute(10, "md", 12);
                    mreza.AddAttribute(11, "xl", 12);
                    mreza.AddAttribute(12, "ChildContent", (RenderFragment)(stavka =>
                    {
                        stavka.OpenComponent<MudPaper>(13);
                        stavka.AddAttribute(14, "Elevation", 0);
                        stavka.AddAttribute(15, "Class", klasa);
                        stavka.AddAttribute(16, "Style", "overflow: scroll;");
                        stavka.AddAttribute(17, "ChildContent", sadrzaj);
                        stavka.CloseComponent();
                    }));
                    mreza.CloseComponent();
                }));
                kontejner.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// One outlined card in the tile grid; md sets its width on medium screens, and the 100%
        /// height lets cards in the same row stretch to the same height.
        /// </summary>
        private RenderFragment Kartica(int md, RenderFragment sadrzaj) => builder =>
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "xs", 12);
            builder.AddAttribute(2, "sm", 12);
            builder.AddAttribute(3, "md", md);
            builder.AddAttribute(4, "xl", 12);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(stavka =>
            {
                stavka.OpenComponent<MudPaper>(6);
                stavka.AddAttribute(7, "Outlined", true);
                stavka.AddAttribute(8, "Elevation", 1);
                stavka.AddAttribute(9, "Class", "pa-4");
                stavka.AddAttribute(10, "Style", "height: 100%;");
                stavka.AddAttribute(11, "ChildContent", sadrzaj);
                stavka.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Reads IsLoadingNow when the fragment is rendered, not when it is created, so the same
        /// fragment switches from spinner to content on a later render. While loading, the
        /// placeholder div takes the given height with a 70px circular progress centered in it.
        /// </summary>
        private RenderFragment UcitavanjeIli(string visina, RenderFragment sadrzaj) => builder =>
        {
            if (IsLoadingNow)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "Class", "d-flex justify-center py-2 px-1 mt-1");
                builder.AddAttribute(2, "Style", $"height:{visina};");
                builder.OpenComponent<MudProgressCircular>(3);
                builder.AddAttribute(4, "Class", "align-self-center");
                builder.AddAttribute(5, "Color", Color.Primary);
                builder.AddAttribute(6, "Style", "height:70px;width:70px;");
                builder.AddAttribute(7, "Indeterminate", true);
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                builder.AddContent(8, sadrzaj);
            }
        };

        /// <summary>
        /// Passes the packaging quantity, both units of measure and the list of selling prices to
        /// the price list component; the base unit comes from proizvod.OsnovniProizvod, not from
        /// the osnovniProizvod field.
        /// </summary>
        private RenderFragment CijeneSadrzaj() => builder =>
        {
            builder.OpenComponent<CijeneJednogProizvodaListaComponent>(0);
            builder.AddAttribute(1, "KolicinaPakiranja", proizvod.KolicinaPakiranja);
            builder.AddAttribute(2, "JedinicaMjereVarijacijeObject", proizvod.JedinicaMjere);
            builder.AddAttribute(3, "JedinicaMjereOsnovnogProizvodaObject", proizvod.OsnovniProizvod.JedinicaMjere);
            builder.AddAttribute(4, "ListaProdajnihCijenaJednogProizvoda", proizvod.ProdajneCijene);
            builder.CloseComponent();
        };

        /// <summary>
        /// Hands the product's group list to the group list component unchanged.
        /// </summary>
        private RenderFragment GrupeSadrzaj() => builder =>
        {
            builder.OpenComponent<GrupeJednogProizvodaListaComponent>(0);
            builder.AddAttribute(1, "ListaGrupaJednogProizvoda", proizvod.ProizvodiGrupe);
            builder.CloseComponent();
        };

        /// <summary>
        /// Hands the product's tax-class list to the tax-class list component unchanged.
        /// </summary>
        private RenderFragment PoreziSadrzaj() => builder =>
        {
            builder.OpenComponent<PorezniRazrediJednogProizvodaListaComponent>(0);
            builder.AddAttribute(1, "ListaPoreznihRazredaJednogProizvoda", proizvod.PorezniRazrediProizvodi);
            builder.CloseComponent();
        };

        /// <summary>
        /// Renders nothing until a variation suffix is present, which keeps the unit lookups below
        /// from running on the placeholder objects.
        /// </summary>
        private RenderFragment MjereSadrzaj() => builder =>
        {
            if (proizvod.NazivProizvodaSufix == null)
            {
                return;
            }

            // Builds one sentence that relates the variation's unit to the base product's unit.
            // Example: with KolicinaPakiranja 6 it states that one variation unit holds 6
            // base-product units, naming both units by symbol and full name and the product names
            // in bold.
            builder.OpenElement(0, "p");
            builder.AddAttribute(1, "class", "mt-3");
            builder.AddContent(2, "U 1 ");
            builder.AddContent(3, proizvod.JedinicaMjere.Oznaka);
            builder.AddContent(4, " (");
            builder.AddContent(5, proizvod.JedinicaMjere.PuniNaziv);
            builder.AddContent(6, ") varijacije proizvoda '");
            builder.OpenElement(7, "b");
            builder.AddContent(8, osnovniProizvod.Naziv);
            builder.AddContent(9, " ");
            builder.AddContent(10, proizvod.NazivProizvodaSufix);
            builder.CloseElement();
            builder.AddContent(11, "' nalazi se ");
            builder.AddContent(12, proizvod.KolicinaPakiranja);
            builder.AddContent(13, " '");
            builder.AddContent(14, osnovniProizvod.JedinicaMjere.Oznaka);
            builder.AddContent(15, " (");
            builder.AddContent(16, osnovniProizvod.JedinicaMjere.PuniNaziv);
            builder.AddContent(17, ")' osnovnog proizvoda '");
            builder.OpenElement(18, "b");
            builder.AddContent(19, osnovniProizvod.Naziv);
            builder.CloseElement();
            builder.AddContent(20, "'");
            builder.CloseElement();
        };

        private RenderFragment BrisanjeSadrzaj() => builder =>
        {
            // Clicking runs ObrisiTrenutnuTvrtku, which asks the store to remove the currently
            // shown product.
            builder.OpenComponent<MudButton>(0);
            builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ObrisiTrenutnuTvrtku));
            builder.AddAttribute(2, "Variant", Variant.Filled);
            builder.AddAttribute(3, "Color", Color.Secondary);
            // The label is a literal added as markup, so it is inserted without HTML encoding.
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(tekst => tekst.AddMarkupContent(5, "OBRIŠI OVAJ PROIZVOD")));
            builder.CloseComponent();
        };

        #endregion


        #region Mehovi, triggeri

        private void TabsOrTale()
        {
            // Only flips the flag; the re-render comes from the event callback that invoked it.
            ViewInTab  = !ViewInTab;
        }


        private void AktiviranTab(int index)
        {
            // Stores the panel index reported by MudTabs; nothing else reacts to it.
            activeTabIndex = index;
        }


        private void SelektirajTabByIndex(int index)
        {
            // Needs ProizvodTabs to be captured, which holds only after the tabbed layout has been
            // rendered; the false argument is passed straight to MudTabs.ActivatePanel.
            ProizvodTabs.ActivatePanel(index, false);
        }

        #endregion

        public void Dispose()
        {
            // Removing both handlers stops the store, which can outlive this component, from
            // calling into a disposed instance.
            ProizvodStore.OnStoreLoadingIndicatorChanged -= OnStoreLoadingChange;
            ProizvodStore.OnDetailStateChanged -= OnDetailStateChanges;
        }

        #region Przanje evenata

        // ovo je event sa settera propertija
        private async void OnDetailStateChanges()
        {
            // Takes the freshly set detail from the store, then passes the loaded product's Id to
            // the parent. This handler does not call StateHasChanged; the view updates when the
            // loading indicator changes or the parent re-renders.
            proizvod = ProizvodStore.detail;
            osnovniProizvod = ProizvodStore.detail.OsnovniProizvod;
            await OnProizvodUcitan.InvokeAsync(proizvod.Id);
        }

        /// <summary>
        /// Handles loading-indicator events from the store and reacts only to those raised for the
        /// detail load.
        /// </summary>
        private void OnStoreLoadingChange(object sender, LoadingStoreIndicatorData loadingStoreIndicatorData)
        {
            // Indicators raised for other load reasons are ignored, so list loads do not show
            // spinners here.
            if (loadingStoreIndicatorData.LoadIndicatorReason == LoadIndicatorReason.Detail)
            {
                // mijenjaj ovaj indikator jedino ako je loadIndicator za OtherLoad (detail page)
                if (loadingStoreIndicatorData.IsLoadingInProgress != IsLoadingNow)
                {
                    // mijenjaj ga samo ako je drugačiji od onoga što već imamo
                    IsLoadingNow = loadingStoreIndicatorData.IsLoadingInProgress;
                    // InvokeAsync moves the re-render onto the renderer's context, because the
                    // store may raise this event from async code off that context. Example: the
                    // store reports loading false while IsLoadingNow is true, so the flag becomes
                    // false and the spinners give way to content.
                    InvokeAsync(StateHasChanged);
                }
            }
        }

        #endregion


        #region Primi podatke sa servera

        /// <summary>
        /// Returns no data; the store's GetDetailById fills its detail and raises the events that
        /// update this component.
        /// </summary>
        private async Task PrimiDetalj()
        {

            // An empty id is never sent to the store, even though OnParametersSetAsync already
            // checks for it.
            if (ProizvodId != Guid.Empty)
            {
                await ProizvodStore.GetDetailById(ProizvodId);
            }
        }

        #endregion

        #region Akcije


        private async Task ObrisiTrenutnuTvrtku()
        {
            // The store decides whether removal succeeded; on false nothing changes here and the
            // product stays shown.
            if (await ProizvodStore.RemoveDetailAsync(proizvod))
            {
                // Sending Guid.Empty tells the parent that no product is loaded any more.
                await OnProizvodUcitan.InvokeAsync(Guid.Empty);
            }
        }


        #endregion
    }
}

#pragma warning restore 1591

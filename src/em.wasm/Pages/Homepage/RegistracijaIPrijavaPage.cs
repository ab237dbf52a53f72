/*
 * Renders a static page in two stacked MudBlazor grids split by a MudDivider: the upper one holds
 * a heading and explanatory paragraphs, the lower one holds two text buttons, each inside a
 * tooltip. Each button's click handler passes a fixed route string to the injected
 * navigationManager's NavigateTo, "/auth/inviteme" for the first and "/login" for the second. The
 * page keeps no state of its own, so every render emits the same tree; the injected service is the
 * only dependency.
 */
using Microsoft.AspNetCore.Components;
using em.wasm.Services;
using MudBlazor;

namespace em.wasm.Pages.Homepage;

/// <summary>
/// The Route attribute registers the component at this path with the router, and the Layout
/// attribute makes HomePageLayout wrap it, so the page renders only its body.
/// </summary>
[Layout(typeof(HomePageLayout))]
[Route("/homepage/registracija-i-prijava")]
public class RegistracijaIPrijavaPage : ComponentBase
{
    /// <summary>
    /// Builds the whole page by hand, frame by frame. Each integer argument is a render-tree
    /// sequence number that Blazor's diffing uses to match frames between renders, so the numbers
    /// must stay unique and increase in source order. Reusing or reordering them would make the
    /// diff pair the wrong frames. Every OpenComponent is closed by a CloseComponent on the same
    /// builder, and attributes must be added before any child content.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Spacing 0 removes the gutter between grid items, and the mb-6 utility class leaves a
        // bottom margin before the divider that follows.
        __builder.OpenComponent<MudBlazor.MudGrid>(0);
        __builder.AddAttribute(1, "Spacing", 0);
        __builder.AddAttribute(2, "Class", "mb-6");
        // Child content is passed as a RenderFragment lambda with its own builder parameter; each
        // nesting level gets a new builder name, and frames added through it belong to the
        // component just opened.
        __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<MudBlazor.MudItem>(4);
            __builder2.AddAttribute(5, "xs", 12);
            __builder2.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
            {
                // With d-flex, flex-grow-1 and an inline height of 100%, the paper fills its
                // MudItem; Elevation 0 together with Outlined false removes both shadow and
                // border, so it reads as plain page background.
                __builder3.OpenComponent<MudBlazor.MudPaper>(7);
                __builder3.AddAttribute(8, "Class", "d-flex flex-grow-1 flex-shrink-1");
                __builder3.AddAttribute(9, "Style", "height: 100%;");
                __builder3.AddAttribute(10, "Elevation", 0);
                __builder3.AddAttribute(11, "Outlined", false);
                __builder3.AddAttribute(12, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    // The inner paper has pa-0 and no elevation, so the text blocks inside sit
                    // flush against the outer paper.
                    __builder4.OpenComponent<MudBlazor.MudPaper>(13);
                    __builder4.AddAttribute(14, "Class", "pa-0");
                    __builder4.AddAttribute(15, "Elevation", 0);
                    __builder4.AddAttribute(16, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        // The h4 typo sets the page title; the body1 blocks below use mt-3 to
                        // space the paragraphs evenly under it.
                        __builder5.OpenComponent<MudBlazor.MudText>(17);
                        __builder5.AddAttribute(18, "Typo", MudBlazor.Typo.h4);
                        __builder5.AddAttribute(19, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            // AddMarkupContent inserts its string as raw markup rather than
                            // HTML-encoded text, so the surrounding carriage returns and
                            // indentation reach the DOM but collapse as ordinary whitespace.
                            __builder6.AddMarkupContent(20, "\r\n                        Registracija i prijava\r\n                    ");
                        }
                        ));
                        __builder5.CloseComponent();
                        // These whitespace-only markup frames sit between sibling components; they
                        // keep sequence positions stable and have no visible effect.
                        __builder5.AddMarkupContent(21, "\r\n                    ");
                        __builder5.OpenComponent<MudBlazor.MudText>(22);
                        __builder5.AddAttribute(23, "Typo", MudBlazor.Typo.body1);
                        __builder5.AddAttribute(24, "Class", "mt-3");
                        __builder5.AddAttribute(25, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            __builder6.AddMarkupContent(26, "\r\n                        Upute za registraciju novih e-mozak korisnika, vlasnika tvrtki i tvrtki.\r\n                    ");
                        }
                        ));
                        __builder5.CloseComponent();
                        __builder5.AddMarkupContent(27, "\r\n\r\n                    ");
                        // The h5 subheading has mt-6, twice the mt-3 of the paragraphs, to set it
                        // apart from the intro text above.
                        __builder5.OpenComponent<MudBlazor.MudText>(28);
                        __builder5.AddAttribute(29, "Typo", MudBlazor.Typo.h5);
                        __builder5.AddAttribute(30, "Class", "mt-6");
                        __builder5.AddAttribute(31, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            __builder6.AddMarkupContent(32, "\r\n                        Što je Registracija?\r\n                    ");
                        }
                        ));
                        __builder5.CloseComponent();
                        __builder5.AddMarkupContent(33, "\r\n                    ");
                        __builder5.OpenComponent<MudBlazor.MudText>(34);
                        __builder5.AddAttribute(35, "Typo", MudBlazor.Typo.body1);
                        __builder5.AddAttribute(36, "Class", "mt-3");
                        __builder5.AddAttribute(37, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            // The embedded quotes are escaped for C#, not for HTML. Because this
                            // is raw markup, any angle bracket or ampersand added to this text
                            // would be parsed as HTML.
                            __builder6.AddMarkupContent(38, "\r\n                        Registracija je proces uključivanja novih korisnika, osoba, u e-mozak poslovni sustav. Prilikom registracije, u sustav se dodaje nova osoba, odnosno korisnik, za njega se kreira tzv. \"osobni korisnički račun\" (OKR). Osobni korisnički račun (OKR) u e-mozak sustavu, sadrži Vaše korisničko ime i lozinku. Korisničko ime služi kako bi Vas sustav autentificirao (saznao Vaš identitet), a lozinka služi kako bi Vas sustav autorizirao, odnosno odredio što sve može u sustavu raditi i kojim podacima možete pristupiti.\r\n                    ");
                        }
                        ));
                        __builder5.CloseComponent();
                        __builder5.AddMarkupContent(39, "\r\n                    ");
                        __builder5.OpenComponent<MudBlazor.MudText>(40);
                        __builder5.AddAttribute(41, "Typo", MudBlazor.Typo.body1);
                        __builder5.AddAttribute(42, "Class", "mt-3");
                        __builder5.AddAttribute(43, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            __builder6.AddMarkupContent(44, "\r\n                        Jedan OKR (osobni korisnički račun) može biti povezan s vište tvrtki u e-mozak sustavu. Npr. Vlasnik tvrtke može imati više tvrtki u svom vlasništvu kojima može pristupati s jednim osobnim korisničkim računom. Također, npr. knjigovođa može pristupati svojoj tvrtki kojoj je vlasnik, ali može biti pozvana da prihvati pristup i nekoj drugoj tvrtki.\r\n                    ");
                        }
                        ));
                        __builder5.CloseComponent();
                        __builder5.AddMarkupContent(45, "\r\n                    ");
                        __builder5.OpenComponent<MudBlazor.MudText>(46);
                        __builder5.AddAttribute(47, "Typo", MudBlazor.Typo.body1);
                        __builder5.AddAttribute(48, "Class", "mt-3");
                        __builder5.AddAttribute(49, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            // The final paragraph closes the content of the inner paper; anything
                            // added after it must take sequence numbers above 50 and below 51's
                            // sibling use.
                            __builder6.AddMarkupContent(50, "\r\n                        ... nastavlja se.\r\n                    ");
                        }
                        ));
                        __builder5.CloseComponent();
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        // Closing the first grid here makes the divider and the second grid its siblings at the
        // top level instead of children.
        __builder.CloseComponent();
        __builder.AddMarkupContent(51, "\r\n\r\n\r\n");
        // The divider takes no attributes, so it is opened and closed at once.
        __builder.OpenComponent<MudBlazor.MudDivider>(52);
        __builder.CloseComponent();
        __builder.AddMarkupContent(53, "\r\n\r\n\r\n");
        // No Spacing attribute is set, so this grid uses MudGrid's default spacing; pe-3 adds end
        // padding and mt-0/mb-0 clear the vertical margins.
        __builder.OpenComponent<MudBlazor.MudGrid>(54);
        __builder.AddAttribute(55, "Class", "mt-0 mb-0 pe-3");
        __builder.AddAttribute(56, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<MudBlazor.MudItem>(57);
            __builder2.AddAttribute(58, "xs", 12);
            __builder2.AddAttribute(59, "sm", 12);
            // xs, sm and md are all 12, so the item spans the full row at each of those
            // breakpoints.
            __builder2.AddAttribute(60, "md", 12);
            __builder2.AddAttribute(61, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
            {
                __builder3.OpenComponent<MudBlazor.MudPaper>(62);
                __builder3.AddAttribute(63, "Class", "d-flex");
                __builder3.AddAttribute(64, "Elevation", 0);
                __builder3.AddAttribute(65, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<MudBlazor.MudPaper>(66);
                    // flex-grow-0 and flex-shrink-0 keep this wrapper at the button's natural
                    // width inside the d-flex paper, and align-self-center centres it vertically.
                    __builder4.AddAttribute(67, "Class", "flex-grow-0 flex-shrink-0 align-self-center mx-0");
                    __builder4.AddAttribute(68, "Elevation", 0);
                    __builder4.AddAttribute(69, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        // The tooltip wraps the button, so its text appears when the pointer is
                        // over the button.
                        __builder5.OpenComponent<MudBlazor.MudTooltip>(70);
                        __builder5.AddAttribute(71, "Text", "Ako još nisi korisnik");
                        __builder5.AddAttribute(72, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            __builder6.OpenComponent<MudBlazor.MudButton>(73);
                            __builder6.AddAttribute(74, "Variant", MudBlazor.Variant.Text);
                            __builder6.AddAttribute(75, "StartIcon", MudBlazor.Icons.Material.TwoTone.Login);
                            __builder6.AddAttribute(76, "Color", MudBlazor.Color.Primary);
                            // text-transform:none overrides the uppercase styling MudButton
                            // applies by default, so the label shows with its written casing.
                            __builder6.AddAttribute(77, "Style", "text-transform:none");
                            // EventCallback.Factory.Create with this as receiver routes the click
                            // through this component, which is re-rendered after the handler
                            // returns. The MouseEventArgs are ignored; the handler only passes the
                            // fixed route to NavigateTo.
                            __builder6.AddAttribute(78, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => { navigationManager.NavigateTo("/auth/inviteme"); }));
                            __builder6.AddAttribute(79, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                            {
                                __builder7.AddMarkupContent(80, "\r\n                        Registracija\r\n                    ");
                            }
                            ));
                            __builder6.CloseComponent();
                        }
                        ));
                        __builder5.CloseComponent();
                    }
                    ));
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(81, "\r\n\r\n\r\n            ");
                    __builder4.OpenComponent<MudBlazor.MudPaper>(82);
                    // Spacing between the two buttons comes from both this wrapper's mx-1 and the
                    // ml-5 on the second button.
                    __builder4.AddAttribute(83, "Class", "flex-grow-0 flex-shrink-0 mx-1 align-self-center");
                    __builder4.AddAttribute(84, "Elevation", 0);
                    __builder4.AddAttribute(85, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        __builder5.OpenComponent<MudBlazor.MudTooltip>(86);
                        __builder5.AddAttribute(87, "Text", "Ako si postojeći korisnik");
                        __builder5.AddAttribute(88, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            __builder6.OpenComponent<MudBlazor.MudButton>(89);
                            __builder6.AddAttribute(90, "Class", "ml-5");
                            __builder6.AddAttribute(91, "Variant", MudBlazor.Variant.Text);
                            __builder6.AddAttribute(92, "StartIcon", MudBlazor.Icons.Material.TwoTone.Login);
                            __builder6.AddAttribute(93, "Color", MudBlazor.Color.Primary);
                            __builder6.AddAttribute(94, "Style", "text-transform:none");
                            // Same pattern as the first button, but the route passed to NavigateTo
                            // is "/login".
                            __builder6.AddAttribute(95, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => { navigationManager.NavigateTo("/login"); }));
                            __builder6.AddAttribute(96, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                            {
                                __builder7.AddMarkupContent(97, "\r\n                        Prijava\r\n                    ");
                            }
                            ));
                            __builder6.CloseComponent();
                        }
                        ));
                        __builder5.CloseComponent();
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }
    /// <summary>
    /// Blazor sets this property from the dependency-injection container before the first render;
    /// default! only silences the nullable warning. If no AppNavigation service is registered,
    /// creating the component fails instead of rendering.
    /// </summary>
    [Inject] private AppNavigation navigationManager { get; set; } = default!;
}

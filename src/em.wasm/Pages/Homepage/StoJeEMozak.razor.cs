/*
 * Renders a fixed, read-only Croatian information page and defines no data or state of its own.
 * The page describes the system's record keeping: products and services, product groups, tax
 * classes and rates, catalogs and price lists. BuildRenderTree emits the whole page in one pass. A
 * MudGrid holds the headings and paragraphs, a MudDivider follows, and a second MudGrid holds two
 * tooltip-wrapped buttons. The injected AppNavigation service is used only inside the two button
 * click handlers. Clicking Registracija sends the user to the invitation route; clicking Prijava
 * sends them to the login route.
 */
using em.wasm.Services;
using Microsoft.AspNetCore.Components;

namespace em.wasm.Pages.Homepage;

/// <summary>
/// HomePageLayout wraps this page. Both route templates resolve to this same component, so
/// /homepage/index and /homepage/sto-je-e-mozak render identical output. Neither route takes
/// parameters.
/// </summary>
[Layout(typeof(HomePageLayout))]
[Route("/homepage/sto-je-e-mozak")]
[Route("/homepage/index")]
public class StoJeEMozak : ComponentBase
{
    /// <summary>
    /// Blazor sets this property during component activation, before the first render. The click
    /// lambdas below dereference it without a null check. That works because those lambdas only run
    /// after rendering, in response to a click. Renaming or removing the Inject attribute would
    /// leave the property null and make both buttons throw.
    /// </summary>
    [Inject]
    private AppNavigation navigationManager { get; set; }

    /// <summary>
    /// Overrides ComponentBase's render hook by writing frames straight into the builder. Blazor
    /// diffs successive renders by matching frames on the integer sequence numbers passed to each
    /// call. The numbers here run 0 through 140 and increase in source order. Any edit must keep
    /// them fixed per call and increasing, or the diff may reuse or discard the wrong frames. Each
    /// OpenComponent must be matched by a CloseComponent in the same builder. All AddAttribute
    /// calls for a component must come directly after its OpenComponent, before any child or
    /// sibling frame.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The outer grid for the text section. Everything up to its CloseComponent is content for
        // this one grid.
        __builder.OpenComponent<MudBlazor.MudGrid>(0);
        // Spacing 0 removes the grid's gutter between items. This section has a single item, so
        // the setting only affects padding around that item.
        __builder.AddAttribute(1, "Spacing", 0);
        __builder.AddAttribute(2, "Class", "mb-6");
        // A ChildContent RenderFragment is a delegate, not immediate output. MudGrid invokes it
        // during its own render with its own builder (__builder2). Frames written there therefore
        // belong to the child, not to this component's frame list.
        __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            // The single item spans the full width of the grid. xs is 12 and no larger breakpoint
            // is set, so the full width holds on all screen sizes.
            __builder2.OpenComponent<MudBlazor.MudItem>(4);
            __builder2.AddAttribute(5, "xs", 12);
            __builder2.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
            {
                // The outer paper is made a flex container. It grows or shrinks to fill the item,
                // and height 100% stretches it vertically. Elevation 0 with Outlined false makes
                // it render flat, with no shadow or border.
                __builder3.OpenComponent<MudBlazor.MudPaper>(7);
                __builder3.AddAttribute(8, "Class", "d-flex flex-grow-1 flex-shrink-1");
                __builder3.AddAttribute(9, "Style", "height: 100%;");
                __builder3.AddAttribute(10, "Elevation", 0);
                __builder3.AddAttribute(11, "Outlined", false);
                __builder3.AddAttribute(12, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    // The inner paper holds every heading and paragraph as direct children, in
                    // source order. Its pa-0 class removes padding, so the text lines up with the
                    // grid edge.
                    __builder4.OpenComponent<MudBlazor.MudPaper>(13);
                    __builder4.AddAttribute(14, "Class", "pa-0");
                    __builder4.AddAttribute(15, "Elevation", 0);
                    __builder4.AddAttribute(16, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        // The page title uses h3. The other headings step down through h4, h5 and
                        // h6 to show that sections nest: one h4 section, one h5 subsection, then
                        // several h6 topics.
                        __builder5.OpenComponent<MudBlazor.MudText>(17);
                        __builder5.AddAttribute(18, "Typo", MudBlazor.Typo.h3);
                        __builder5.AddAttribute(19, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            // Markup content is inserted as raw HTML, not escaped text. The
                            // surrounding line breaks and spaces collapse like ordinary HTML
                            // whitespace, so only the title words show.
                            __builder6.AddMarkupContent(20, "\r\n                        Što je e-mozak?\r\n                    ");
                        }
                        ));
                        __builder5.CloseComponent();
                        // Whitespace-only markup frames sit between the sibling components. They
                        // do not change the layout, but they use sequence numbers. Removing them
                        // is allowed as long as the numbers that remain still increase.
                        __builder5.AddMarkupContent(21, "\r\n                    ");
                        __builder5.OpenComponent<MudBlazor.MudText>(22);
                        __builder5.AddAttribute(23, "Typo", MudBlazor.Typo.body1);
                        __builder5.AddAttribute(24, "Class", "mt-3");
                        __builder5.AddAttribute(25, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            // The intro paragraph is split across two markup frames. The second
                            // one contains a b element, which renders bold because the content is
                            // raw markup. The text ends with a colon that introduces the sections
                            // below it.
                            __builder6.AddMarkupContent(26, "\r\n                        E-mozak poslovni sustav je poslovno rješenje u oblaku koje trenutno obuhvaća evidenciju ");
                            __builder6.AddMarkupContent(27, "<b>proizvoda i usluga</b> s detaljnom i sveobuhvatnom razrađenom taksonomijom koja obuhvaća :\r\n                    ");
                        }
                        ));
                        __builder5.CloseComponent();
                        __builder5.AddMarkupContent(28, "\r\n\r\n                    ");
                        // The h4 heading opens the records section. The margin classes set
                        // vertical spacing: mt-6 before headings and mt-2 before their body
                        // paragraphs.
                        __builder5.OpenComponent<MudBlazor.MudText>(29);
                        __builder5.AddAttribute(30, "Typo", MudBlazor.Typo.h4);
                        __builder5.AddAttribute(31, "Class", "mt-6");
                        __builder5.AddAttribute(32, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            __builder6.AddMarkupContent(33, "\r\n                        Evidencije\r\n                    ");
                        }
                        ));
                        __builder5.CloseComponent();
                        __builder5.AddMarkupContent(34, "\r\n\r\n                    ");
                        // The h5 heading names the products-and-services subsection. The h6 topics
                        // that follow all belong under it.
                        __builder5.OpenComponent<MudBlazor.MudText>(35);
                        __builder5.AddAttribute(36, "Typo", MudBlazor.Typo.h5);
                        __builder5.AddAttribute(37, "Class", "mt-6");
                        __builder5.AddAttribute(38, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            __builder6.AddMarkupContent(39, "\r\n                        Proizvodi i usluge\r\n                    ");
                        }
                        ));
                        __builder5.CloseComponent();
                        __builder5.AddMarkupContent(40, "\r\n                    ");
                        __builder5.OpenComponent<MudBlazor.MudText>(41);
                        __builder5.AddAttribute(42, "Typo", MudBlazor.Typo.body1);
                        __builder5.AddAttribute(43, "Class", "mt-2");
                        __builder5.AddAttribute(44, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            // This paragraph holds two sentences of prose in one markup frame. The
                            // embedded line break and indentation collapse to spaces, so the
                            // sentences render as one flowing paragraph.
                            __builder6.AddMarkupContent(45, "\r\n                        Evidencija proizvoda u svakom poslovnom sustavu, jer vrlo važna. Posebno je bitno da poslovni sustav omogući evidentiranje proizvoda i usluga u raznim režimima, i s raznim mogućnostima. Npr. neki proizvodi zahtjevaju evidentiranje dodatnih jedinica mjera, neki zahtjevaju definiranje posebnih knjižnih konta, neki zahtjevaju mogućnost definiranja prijenos porezne obveze, neki dodatne evidencije poreza na potrošnju pića, itd. itd.\r\n                        E mozak poslovni sustav omogućuje sve navedene opcije, i puno više od toga. U sljedećim ćemo poglavljmima opisati mogućnosti evidencija e-mozak poslovnog sustava.\r\n                    ");
                        }
                        ));
                        __builder5.CloseComponent();
                        __builder5.AddMarkupContent(46, "\r\n\r\n                    ");
                        __builder5.OpenComponent<MudBlazor.MudText>(47);
                        __builder5.AddAttribute(48, "Typo", MudBlazor.Typo.h6);
                        __builder5.AddAttribute(49, "Class", "mt-6");
                        __builder5.AddAttribute(50, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            __builder6.AddMarkupContent(51, "\r\n                        Grupe proizvoda\r\n                    ");
                        }
                        ));
                        __builder5.CloseComponent();
                        __builder5.AddMarkupContent(52, "\r\n                    ");
                        __builder5.OpenComponent<MudBlazor.MudText>(53);
                        __builder5.AddAttribute(54, "Typo", MudBlazor.Typo.body1);
                        __builder5.AddAttribute(55, "Class", "mt-2");
                        __builder5.AddAttribute(56, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            // The double-quote character in this text is escaped as \" inside the
                            // C# string literal. Removing the backslash would end the string
                            // early.
                            __builder6.AddMarkupContent(57, "\r\n                        Svaki se proizvod možete dodati u jednu ili više kategorija. Kategorije možete definrati samostalno. Npr. Monitor 19\" Samsung, koji ima mogućnost biti i monitor i TV, može se svrstai u dvije kategorije : Monitori i TV.\r\n                    ");
                        }
                        ));
                        __builder5.CloseComponent();
                        __builder5.AddMarkupContent(58, "\r\n\r\n                    ");
                        __builder5.OpenComponent<MudBlazor.MudText>(59);
                        __builder5.AddAttribute(60, "Typo", MudBlazor.Typo.h6);
                        __builder5.AddAttribute(61, "Class", "mt-6");
                        __builder5.AddAttribute(62, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            __builder6.AddMarkupContent(63, "\r\n                        Porezi\r\n                    ");
                        }
                        ));
                        __builder5.CloseComponent();
                        __builder5.AddMarkupContent(64, "\r\n                    ");
                        __builder5.OpenComponent<MudBlazor.MudText>(65);
                        __builder5.AddAttribute(66, "Typo", MudBlazor.Typo.body1);
                        __builder5.AddAttribute(67, "Class", "mt-2");
                        __builder5.AddAttribute(68, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            // This is the longest block and the only one that uses br elements for
                            // explicit line breaks. The br elements are needed because raw markup
                            // collapses the plain line breaks in the string. The text describes
                            // tax classes, each holding several dated rates. The page only shows
                            // this description; nothing here reads or calculates a rate. The tax
                            // classes are listed in one fixed block of markup, so changing an
                            // entry means editing this string.
                            __builder6.AddMarkupContent(69, "\r\n                        Države svoje poreze definiraju kroz porezne razrede. U Hrvatskoj u ovom trenutku postoje tri \"POREZNA RAZREDA\" : \"Osnovna porezna stopa\", \"Snižena porezna stopa\" i \"Dodatno snižena porezna stopa\".\r\n\r\n                        U svaki \"Porezni razred\" se dodaje trenutna \"POREZNA STOPA\" u kojoj se definira : naziv porezne stope, stopa poreza i datum od kada se ta stopa primjenjuje.\r\n\r\n                        Uz artikle se povezuje porezni razred, a u porezni se rasred može dodati više poreznih stopa koja svaka vrijedi od nekog drugog datuma.\r\n                        Na ovaj se način, promjena porezne stope bez promjene poreznog razreda, ne reflektira potrebom mijenjanja grupe za svaki artikl posebno, nego se samo nova stopa doda u isti porezni razred s kojim je artikl već povezan. Svi dokumenti koji će se raditi s datumom u kojem vrijedi nova porezna stopa, raditi će po toj novoj stopi, dok će retroaktivan unos starijih dokumenata znati uz artikle na tom dokumentu i dalje obračunavati porez po staroj stopi.\r\n                        Npr.\r\n                        <br>\r\n                        <br>\r\n                        1. Porezni razred : \"Osnovna porezna stopa\" : <br>\r\n                            > 1. Porezna stopa : \"PDV25%\", stopa:25, vrijedi od 01.01.2013.<br>\r\n                            > 2. Porezna stopa : \"PDV 23%\", stopa 23, vrijedi od 01.01.2000.<br>\r\n                        <br>\r\n                        2. Porezni razred : \"Snižena porezna stopa\" : <br>\r\n                            > 1. Porezna stopa : \"PDV13%\", stopa:13, vrijedi od 01.01.2013.<br>\r\n                        <br>\r\n                        3. Porezni razred : \"Dodatno snižena porezna stopa\" : <br>\r\n                            > 1. Porezna stopa : \"PDV5%\", stopa:5, vrijedi od 01.01.2013.<br>");
                        }
                        ));
                        __builder5.CloseComponent();
                        __builder5.AddMarkupContent(70, "\r\n\r\n                    ");
                        __builder5.OpenComponent<MudBlazor.MudText>(71);
                        __builder5.AddAttribute(72, "Typo", MudBlazor.Typo.h6);
                        __builder5.AddAttribute(73, "Class", "mt-6");
                        __builder5.AddAttribute(74, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            __builder6.AddMarkupContent(75, "\r\n                        Katalozi\r\n                    ");
                        }
                        ));
                        __builder5.CloseComponent();
                        __builder5.AddMarkupContent(76, "\r\n                    ");
                        __builder5.OpenComponent<MudBlazor.MudText>(77);
                        __builder5.AddAttribute(78, "Typo", MudBlazor.Typo.body1);
                        __builder5.AddAttribute(79, "Class", "mt-2");
                        __builder5.AddAttribute(80, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            // The catalogs paragraph is plain prose with no markup elements. It
                            // follows the same heading-then-body pattern as the sections above.
                            __builder6.AddMarkupContent(81, "\r\n                        Katalozi omogućuju da se ista tvrtka bavi raznim djelatnostima. Npr. jedna tvrtka se može baviti prodajom građevinskog materijala, ali može imati i npr. svoj restoran. Katalozi omogućuju da se proizvodi i usluge ne miješaju po različitim djelatnostima.\r\n                    ");
                        }
                        ));
                        __builder5.CloseComponent();
                        __builder5.AddMarkupContent(82, "\r\n\r\n\r\n                    ");
                        __builder5.OpenComponent<MudBlazor.MudText>(83);
                        __builder5.AddAttribute(84, "Typo", MudBlazor.Typo.h6);
                        __builder5.AddAttribute(85, "Class", "mt-6");
                        __builder5.AddAttribute(86, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            __builder6.AddMarkupContent(87, "\r\n                        Cjenici\r\n                    ");
                        }
                        ));
                        __builder5.CloseComponent();
                        __builder5.AddMarkupContent(88, "\r\n                    ");
                        __builder5.OpenComponent<MudBlazor.MudText>(89);
                        __builder5.AddAttribute(90, "Typo", MudBlazor.Typo.body1);
                        __builder5.AddAttribute(91, "Class", "mt-2");
                        __builder5.AddAttribute(92, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            // The price-lists paragraph is the last child of the inner paper. It
                            // is closed just below, and then the four enclosing components are
                            // closed.
                            __builder6.AddMarkupContent(93, "\r\n                        E-mozak poslovni sustav omogućuje otvaranje neograničenog broja cjenika. Svakom se proizvodu može definirati posebna planirana prodajna cijena za svaki otvoreni cjenik.\r\n                    ");
                        }
                        ));
                        __builder5.CloseComponent();
                    }
                    ));
                    // The close calls unwind in reverse order of opening: inner paper, outer
                    // paper, item, then grid. Each one runs inside the fragment of the component
                    // that contains it.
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
        // This markup frame and the one after the divider separate the two grids. They add only
        // collapsible whitespace.
        __builder.AddMarkupContent(94, "\r\n\r\n\r\n");
        // The divider has no attributes and no content, so it is opened and closed at once. It
        // draws a rule between the text section and the buttons.
        __builder.OpenComponent<MudBlazor.MudDivider>(95);
        __builder.CloseComponent();
        __builder.AddMarkupContent(96, "\r\n\r\n\r\n");
        __builder.OpenComponent<MudBlazor.MudGrid>(97);
        // The second grid keeps its default spacing. It cancels vertical margins with mt-0 and
        // mb-0 and adds end padding with pe-3, so the button row lines up with the right edge.
        __builder.AddAttribute(98, "Class", "mt-0 mb-0 pe-3");
        __builder.AddAttribute(99, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            // xs, sm and md are all set to 12, so the item spans the full row at each of those
            // breakpoints. The buttons are then arranged by the flex container inside the item,
            // not by grid columns.
            __builder2.OpenComponent<MudBlazor.MudItem>(100);
            __builder2.AddAttribute(101, "xs", 12);
            __builder2.AddAttribute(102, "sm", 12);
            __builder2.AddAttribute(103, "md", 12);
            __builder2.AddAttribute(104, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
            {
                __builder3.OpenComponent<MudBlazor.MudPaper>(105);
                // d-flex lays out the two button papers side by side in a row, in the order they
                // are added.
                __builder3.AddAttribute(106, "Class", "d-flex");
                __builder3.AddAttribute(107, "Elevation", 0);
                __builder3.AddAttribute(108, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<MudBlazor.MudPaper>(109);
                    // flex-grow-0 and flex-shrink-0 keep this paper at the width of its content.
                    // align-self-center centers it vertically within the row.
                    __builder4.AddAttribute(110, "Class", "flex-grow-0 flex-shrink-0 align-self-center mx-0");
                    __builder4.AddAttribute(111, "Elevation", 0);
                    __builder4.AddAttribute(112, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        // The tooltip wraps the button, so its text appears on hover without
                        // changing the button's caption.
                        __builder5.OpenComponent<MudBlazor.MudTooltip>(113);
                        __builder5.AddAttribute(114, "Text", "Ako još nisi korisnik");
                        __builder5.AddAttribute(115, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            __builder6.OpenComponent<MudBlazor.MudButton>(116);
                            __builder6.AddAttribute(117, "Variant", MudBlazor.Variant.Text);
                            __builder6.AddAttribute(118, "StartIcon", MudBlazor.Icons.Material.TwoTone.Login);
                            __builder6.AddAttribute(119, "Color", MudBlazor.Color.Primary);
                            // Setting text-transform to none shows the caption exactly as written.
                            // Without it, any uppercase transform in the button style would apply.
                            __builder6.AddAttribute(120, "Style", "text-transform:none");
                            // EventCallback.Factory.Create with this as the receiver routes the
                            // click through ComponentBase's event handling. That handling
                            // re-renders this component after the lambda returns. The lambda
                            // navigates to a relative app path through the injected service.
                            __builder6.AddAttribute(121, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => { navigationManager.NavigateTo("/auth/inviteme"); }));
                            __builder6.AddAttribute(122, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                            {
                                // The button caption is markup content inside the MudButton. The
                                // surrounding whitespace collapses, leaving only the word.
                                __builder7.AddMarkupContent(123, "\r\n                        Registracija\r\n                    ");
                            }
                            ));
                            __builder6.CloseComponent();
                        }
                        ));
                        __builder5.CloseComponent();
                    }
                    ));
                    __builder4.CloseComponent();
                    // More collapsible whitespace between the two flex children. The actual gap
                    // between the buttons comes from the mx-1 and ml-5 classes that follow.
                    __builder4.AddMarkupContent(124, "\r\n\r\n\r\n            ");
                    __builder4.OpenComponent<MudBlazor.MudPaper>(125);
                    __builder4.AddAttribute(126, "Class", "flex-grow-0 flex-shrink-0 mx-1 align-self-center");
                    __builder4.AddAttribute(127, "Elevation", 0);
                    __builder4.AddAttribute(128, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        __builder5.OpenComponent<MudBlazor.MudTooltip>(129);
                        __builder5.AddAttribute(130, "Text", "Ako si postojeći korisnik");
                        __builder5.AddAttribute(131, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                        {
                            __builder6.OpenComponent<MudBlazor.MudButton>(132);
                            // ml-5 adds left margin to the second button only. This separates it
                            // from the first button, whose paper has mx-0.
                            __builder6.AddAttribute(133, "Class", "ml-5");
                            __builder6.AddAttribute(134, "Variant", MudBlazor.Variant.Text);
                            __builder6.AddAttribute(135, "StartIcon", MudBlazor.Icons.Material.TwoTone.Login);
                            __builder6.AddAttribute(136, "Color", MudBlazor.Color.Primary);
                            __builder6.AddAttribute(137, "Style", "text-transform:none");
                            // This handler has the same structure as the one above; only the
                            // target path differs. Both handlers capture only the injected
                            // service, so they keep no state between clicks.
                            __builder6.AddAttribute(138, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => { navigationManager.NavigateTo("/login"); }));
                            __builder6.AddAttribute(139, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) =>
                            {
                                __builder7.AddMarkupContent(140, "\r\n                        Prijava\r\n                    ");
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
        // This closes the second grid, ending the component's output. The two top-level grids and
        // the divider are the only frames in this component's own frame list.
        __builder.CloseComponent();
    }
}

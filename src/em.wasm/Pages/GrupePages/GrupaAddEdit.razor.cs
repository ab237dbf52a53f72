/*
 * Blazor page for adding or editing one group record (a GrupaResponse with Naziv and Color), with
 * its whole UI built by hand in BuildRenderTree. OnParametersSetAsync copies the optional route id
 * into Id, and SetModelAsync then either loads the record from GrupaStore or creates a blank one,
 * wrapping it in a fresh EditContext. Until model exists, only a loading or error paragraph is
 * rendered. Saving runs either through the EditForm's OnValidSubmit or through the toolbar Spremi
 * button, which validates editContext itself. Both paths reach HandleValidSubmitAsync, which calls
 * edit when Id is set and create otherwise, then navigates to the group list on a non-null result.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

using em.wasm.Models.Sifrarnici;
using em.wasm.Services;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

using MudBlazor;

namespace em.wasm.Pages.GrupePages
{
    [Microsoft.AspNetCore.Authorization.Authorize]
    [Route("/grupeaddedit")]
    [Route("/grupeaddedit/{id:guid}")]
    [Route("/grupe/{id:guid}")]
    public class GrupaAddEdit : ComponentBase
    {
        [Inject] private AppNavigation AppNavigation { get; set; }
        [Inject] private IGrupaStore GrupaStore { get; set; }
        [Inject] private IJSRuntime JSRuntime { get; set; }
        /// <summary>
        /// Route parameter filled from the {id:guid} segment; on /grupeaddedit, which has no
        /// segment, it stays null.
        /// </summary>
        [Parameter] public Guid? id { get; set; } = null;
        /// <summary>
        /// Guid.Empty marks a new record: every add-versus-edit choice on this page (title, load,
        /// save, reset) compares Id against Guid.Empty.
        /// </summary>
        public Guid Id { get; set; } = Guid.Empty;
        GrupaResponse model { get; set; }
        /// <summary>
        /// Store error text captured by SetModelAsync and HandleValidSubmitAsync; the page shows it
        /// only in the model == null branch of BuildRenderTree.
        /// </summary>
        private string porukaGreske;
        /// <summary>
        /// Handed to EditForm in place of a Model. It is rebuilt each time model is replaced, so
        /// validation and field state always track the current instance.
        /// </summary>
        Microsoft.AspNetCore.Components.Forms.EditContext editContext;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Model is null before the first load completes, or when the load threw. A null
            // porukaGreske means still loading; otherwise the message is appended to the error
            // text.
            if (model == null)
            {
                // Each integer passed to the builder is the sequence number Blazor's diff uses to
                // match a call site between renders. Each call site keeps its own fixed number,
                // and reusing a number elsewhere would confuse the diff.
                builder.OpenElement(162, "p");
                builder.AddContent(163, porukaGreske == null ? "Učitavam..." : "Žao nam je! Došlo je do greške : " + porukaGreske);
                builder.CloseElement();
                return;
            }

            builder.OpenComponent<MudContainer>(0);
            builder.AddAttribute(1, "Class", "mt-3");
            // Header row: one grid item spanning all 12 columns at xs, sm and md, holding a flex
            // paper that RenderAlatnaTraka fills with the toolbar.
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(zaglavlje =>
            {
                zaglavlje.OpenComponent<MudGrid>(3);
                zaglavlje.AddAttribute(4, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<MudItem>(5);
                    grid.AddAttribute(6, "xs", 12);
                    grid.AddAttribute(7, "sm", 12);
                    grid.AddAttribute(8, "md", 12);
                    grid.AddAttribute(9, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudPaper>(10);
                        item.AddAttribute(11, "Class", "d-flex");
                        item.AddAttribute(12, "Elevation", 0);
                        item.AddAttribute(13, "ChildContent", (RenderFragment)RenderAlatnaTraka);
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                }));
                zaglavlje.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudContainer>(72);
            builder.AddAttribute(73, "MaxWidth", MaxWidth.Large);
            builder.AddAttribute(74, "Class", "my-4");
            builder.AddAttribute(75, "ChildContent", (RenderFragment)(kontejner =>
            {
                kontejner.OpenComponent<MudPaper>(76);
                kontejner.AddAttribute(77, "Elevation", 4);
                kontejner.AddAttribute(78, "Class", "pa-3");
                kontejner.AddAttribute(79, "ChildContent", (RenderFragment)(papir =>
                {
                    papir.OpenComponent<EditForm>(80);
                    // Passing EditContext rather than Model means EditForm validates the same
                    // context object that HandleSubmit calls Validate() on.
                    papir.AddAttribute(81, "EditContext", editContext);
                    // EditForm raises OnValidSubmit only after validation of editContext passes,
                    // and raises OnInvalidSubmit otherwise.
                    papir.AddAttribute(82, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmitAsync));
                    papir.AddAttribute(83, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleInValidSubmit));
                    // EditForm passes unmatched attributes to its form element, so a browser reset
                    // event on the form runs HandleResetAsync.
                    papir.AddAttribute(84, "onreset", EventCallback.Factory.Create<EventArgs>(this, HandleResetAsync));
                    papir.AddAttribute(85, "Class", "pa-0 ma-0");
                    // The form body is supplied as a RenderFragment<EditContext>. The fields
                    // inside bind straight to model rather than to the context argument.
                    papir.AddAttribute(86, "ChildContent", (RenderFragment<EditContext>)RenderSadrzajForme);
                    papir.CloseComponent();
                }));
                kontejner.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudScrollToTop>(152);
            builder.AddAttribute(153, "Class", "mr-8 mb-4");
            builder.AddAttribute(154, "TopOffset", 20);
            builder.AddAttribute(155, "ChildContent", (RenderFragment)(vrh =>
            {
                vrh.OpenComponent<MudFab>(156);
                vrh.AddAttribute(157, "Size", Size.Medium);
                vrh.AddAttribute(158, "Variant", Variant.Filled);
                vrh.AddAttribute(159, "StartIcon", Icons.Material.Filled.ArrowUpward);
                vrh.AddAttribute(160, "Color", Color.Primary);
                vrh.CloseComponent();
            }));
            builder.CloseComponent();

            builder.AddMarkupContent(161, "<br>\r\n   <br>\r\n   <br>");
        }

        /// <summary>
        /// Toolbar laid out left to right: a back icon, the add/edit title, a growing spacer, then
        /// the cancel and save buttons. Back and cancel both leave through IdiNaListu without
        /// saving.
        /// </summary>
        void RenderAlatnaTraka(RenderTreeBuilder traka)
        {
            traka.OpenComponent<MudPaper>(14);
            traka.AddAttribute(15, "Class", "flex-grow-0 flex-shrink-0 align-self-center mx-0");
            traka.AddAttribute(16, "Elevation", 0);
            traka.AddAttribute(17, "ChildContent", (RenderFragment)(nazad =>
            {
                nazad.OpenComponent<MudIconButton>(18);
                nazad.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, IdiNaListu));
                nazad.AddAttribute(20, "Icon", Icons.Material.Outlined.ArrowBack);
                nazad.AddAttribute(21, "Size", Size.Medium);
                nazad.AddAttribute(22, "Color", Color.Primary);
                nazad.CloseComponent();
            }));
            traka.CloseComponent();

            traka.OpenComponent<MudPaper>(24);
            traka.AddAttribute(25, "Class", "flex-grow-0 flex-shrink-0 align-self-center mx-0 ml-1");
            traka.AddAttribute(26, "Elevation", 0);
            traka.AddAttribute(27, "ChildContent", (RenderFragment)(naslov =>
            {
                // The heading reads "Izmjena grupe" for an existing record and "Dodavanje grupe"
                // for a new one.
                if (Id != Guid.Empty)
                {
                    naslov.OpenComponent<MudText>(28);
                    naslov.AddAttribute(29, "Typo", Typo.h6);
                    naslov.AddAttribute(30, "ChildContent", (RenderFragment)(tekst => tekst.AddContent(31, "Izmjena grupe")));
                    naslov.CloseComponent();
                }
                else
                {
                    naslov.OpenComponent<MudText>(32);
                    naslov.AddAttribute(33, "Typo", Typo.h6);
                    naslov.AddAttribute(34, "ChildContent", (RenderFragment)(tekst => tekst.AddContent(35, "Dodavanje grupe")));
                    naslov.CloseComponent();
                }
            }));
            traka.CloseComponent();

            traka.OpenComponent<MudPaper>(37);
            // The only paper with flex-grow-1. It takes the free width, pushing the cancel and
            // save buttons to the right edge.
            traka.AddAttribute(38, "Class", "flex-grow-1 flex-shrink-0 pa-2 mx-1");
            traka.AddAttribute(39, "Elevation", 0);
            traka.CloseComponent();

            traka.OpenComponent<MudPaper>(41);
            traka.AddAttribute(42, "Class", "flex-grow-0 flex-shrink-0 mx-1 align-self-center");
            traka.AddAttribute(43, "Elevation", 0);
            traka.AddAttribute(44, "ChildContent", (RenderFragment)(odustani =>
            {
                odustani.OpenComponent<MudTooltip>(45);
                odustani.AddAttribute(46, "Text", "Odustani od spremanja");
                odustani.AddAttribute(47, "ChildContent", (RenderFragment)(dugme =>
                {
                    dugme.OpenComponent<MudButton>(48);
                    dugme.AddAttribute(49, "StartIcon", Icons.Material.Outlined.Cancel);
                    dugme.AddAttribute(50, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, IdiNaListu));
                    dugme.AddAttribute(51, "Variant", Variant.Outlined);
                    dugme.AddAttribute(52, "Color", Color.Primary);
                    dugme.AddAttribute(53, "Class", "mx-1");
                    dugme.AddAttribute(54, "ChildContent", (RenderFragment)(tekst => tekst.AddContent(55, "Odustani")));
                    dugme.CloseComponent();
                }));
                odustani.CloseComponent();
            }));
            traka.CloseComponent();

            traka.OpenComponent<MudPaper>(57);
            traka.AddAttribute(58, "Class", "flex-grow-0 flex-shrink-0 align-self-center");
            traka.AddAttribute(59, "Elevation", 0);
            traka.AddAttribute(60, "ChildContent", (RenderFragment)(spremi =>
            {
                spremi.OpenComponent<MudTooltip>(61);
                spremi.AddAttribute(62, "Text", "Spremi promjene");
                spremi.AddAttribute(63, "ChildContent", (RenderFragment)(dugme =>
                {
                    dugme.OpenComponent<MudButton>(64);
                    // This button is rendered in the header container, outside the EditForm's form
                    // element, so a click never submits the form. HandleSubmit therefore validates
                    // editContext manually before saving.
                    dugme.AddAttribute(65, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleSubmit));
                    dugme.AddAttribute(66, "StartIcon", Icons.Material.Outlined.Save);
                    dugme.AddAttribute(67, "Variant", Variant.Filled);
                    dugme.AddAttribute(68, "Color", Color.Error);
                    dugme.AddAttribute(69, "Class", "ml-1");
                    dugme.AddAttribute(70, "ChildContent", (RenderFragment)(tekst => tekst.AddContent(71, "Spremi")));
                    dugme.CloseComponent();
                }));
                spremi.CloseComponent();
            }));
            traka.CloseComponent();
        }

        RenderFragment RenderSadrzajForme(EditContext context) => forma =>
        {
            // Adds data-annotation attributes on GrupaResponse to editContext, so both EditForm
            // submission and editContext.Validate() check them.
            forma.OpenComponent<DataAnnotationsValidator>(87);
            forma.CloseComponent();

            forma.OpenComponent<MudCard>(89);
            forma.AddAttribute(90, "Elevation", 0);
            forma.AddAttribute(91, "ChildContent", (RenderFragment)(kartica =>
            {
                kartica.OpenComponent<MudCardHeader>(92);
                kartica.AddAttribute(93, "CardHeaderContent", (RenderFragment)(zaglavlje =>
                {
                    zaglavlje.OpenComponent<MudPaper>(94);
                    zaglavlje.AddAttribute(95, "Class", "d-flex ma-0 pa-0");
                    zaglavlje.AddAttribute(96, "Elevation", 0);
                    zaglavlje.AddAttribute(97, "ChildContent", (RenderFragment)(papir =>
                    {
                        papir.OpenComponent<MudText>(98);
                        papir.AddAttribute(99, "Typo", Typo.h6);
                        papir.AddAttribute(100, "ChildContent", (RenderFragment)(tekst =>
                        {
                            tekst.OpenComponent<MudTooltip>(101);
                            tekst.AddAttribute(102, "Text", "Naziv");
                            // Shows the current model values in the card header. The input
                            // callbacks below assign to model and re-render the page, so the
                            // header follows edits as they are made.
                            tekst.AddAttribute(103, "ChildContent", (RenderFragment)(naziv => naziv.AddContent(104, model.Naziv)));
                            tekst.CloseComponent();
                        }));
                        papir.CloseComponent();

                        papir.OpenComponent<MudText>(106);
                        papir.AddAttribute(107, "Typo", Typo.h6);
                        papir.AddAttribute(108, "Class", "ml-1");
                        papir.AddAttribute(109, "ChildContent", (RenderFragment)(tekst =>
                        {
                            tekst.OpenComponent<MudTooltip>(110);
                            tekst.AddAttribute(111, "Text", "Boja");
                            tekst.AddAttribute(112, "ChildContent", (RenderFragment)(boja =>
                            {
                                boja.AddContent(113, "(");
                                // The colour string is shown in parentheses, for example
                                // "(#ff0000)". A new record shows "()" because Color starts as "".
                                boja.AddContent(114, model.Color);
                                boja.AddContent(115, ")");
                            }));
                            tekst.CloseComponent();
                        }));
                        papir.CloseComponent();
                    }));
                    zaglavlje.CloseComponent();
                }));
                kartica.CloseComponent();

                kartica.OpenComponent<MudCardContent>(117);
                kartica.AddAttribute(118, "ChildContent", (RenderFragment)(sadrzaj =>
                {
                    sadrzaj.OpenComponent<MudGrid>(119);
                    sadrzaj.AddAttribute(120, "ChildContent", (RenderFragment)(grid =>
                    {
                        grid.OpenComponent<MudItem>(121);
                        grid.AddAttribute(122, "xs", 12);
                        grid.AddAttribute(123, "sm", 12);
                        grid.AddAttribute(124, "md", 6);
                        grid.AddAttribute(125, "ChildContent", (RenderFragment)(item =>
                        {
                            // Immediate true makes the text field push its value on each input
                            // instead of on blur, which keeps model and the header in step while
                            // typing.
                            item.OpenComponent<MudTextField<string>>(126);
                            item.AddAttribute(127, "Immediate", true);
                            item.AddAttribute(128, "autocomplete", "false");
                            item.AddAttribute(129, "Required", true);
                            // The For expression ties the field to model.Naziv, so validation
                            // messages for that property appear under this input.
                            item.AddAttribute(130, "For", (Expression<Func<string>>)(() => model.Naziv));
                            item.AddAttribute(131, "Label", "Naziv");
                            item.AddAttribute(132, "Variant", Variant.Outlined);
                            item.AddAttribute(133, "Margin", Margin.Dense);
                            item.AddAttribute(134, "Placeholder", "Naziv");
                            item.AddAttribute(135, "Value", model.Naziv);
                            // The callback is created with this as receiver, so after model.Naziv
                            // is assigned, this page re-renders.
                            item.AddAttribute(136, "ValueChanged", EventCallback.Factory.Create<string>(this, vrijednost => model.Naziv = vrijednost));
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();

                        grid.OpenComponent<MudItem>(138);
                        grid.AddAttribute(139, "xs", 12);
                        grid.AddAttribute(140, "sm", 12);
                        grid.AddAttribute(141, "md", 6);
                        grid.AddAttribute(142, "ChildContent", (RenderFragment)(item =>
                        {
                            // The picker is bound through its Text/TextChanged string pair, so
                            // model.Color always holds the picker's text form of the colour.
                            item.OpenComponent<MudColorPicker>(143);
                            item.AddAttribute(144, "Label", "Boja");
                            item.AddAttribute(145, "ColorPickerView", ColorPickerView.Grid);
                            // Tints the picker text with the chosen colour. For example, "#ff0000"
                            // yields "color: #ff0000;", and an empty Color yields "color: ;".
                            item.AddAttribute(146, "Style", "color: " + model.Color + ";");
                            item.AddAttribute(147, "Placeholder", "Izaberite boju");
                            item.AddAttribute(148, "Variant", Variant.Outlined);
                            item.AddAttribute(149, "Margin", Margin.Dense);
                            item.AddAttribute(150, "Text", model.Color);
                            item.AddAttribute(151, "TextChanged", EventCallback.Factory.Create<string>(this, vrijednost => model.Color = vrijednost));
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();
                    }));
                    sadrzaj.CloseComponent();
                }));
                kartica.CloseComponent();
            }));
            forma.CloseComponent();
        };

        /// <summary>
        /// Runs on first render and again whenever route parameters change. Id is overwritten only
        /// when a route id is present, and the model is then (re)loaded.
        /// </summary>
        protected async override Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            if (id.HasValue)
            {
                Id = id.Value;
            }
            await SetModelAsync();
        }


        /// <summary>
        /// Fills model and editContext for the current Id. It is called from OnParametersSetAsync
        /// and from HandleResetAsync on an existing record.
        /// </summary>
        async Task SetModelAsync()
        {
            try
            {
                // Not Guid.Empty means Id is not Null!
                if (Id != Guid.Empty)
                {
                    // Awaited before editContext is built, so the context wraps the loaded
                    // instance. If the store throws, model keeps its previous value (null on first
                    // load), and the error paragraph is rendered.
                    model = await GrupaStore.GetDetailById(Id);

                    editContext = new Microsoft.AspNetCore.Components.Forms.EditContext(model);
                }
                else
                {
                    // A new record starts with empty strings rather than nulls, so the text field,
                    // header and colour style render empty text.
                    model =
                        new GrupaResponse()
                        {
                            Naziv = "",
                            Color = ""
                        };

                    editContext = new Microsoft.AspNetCore.Components.Forms.EditContext(model);

                    await Task.FromResult<Task>(null);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are swallowed here. The message is stored for BuildRenderTree instead
                // of being rethrown into the render pipeline.
                porukaGreske = ex.Message;
            }
        }


        /// <summary>
        /// Chooses EditDetailAsync when Id is set and CreateDetailAsync otherwise, passing the
        /// bound model. It navigates to the list only when the store returns a non-null result; a
        /// null result leaves the user on the page with edits intact.
        /// </summary>
        async Task HandleValidSubmitAsync()
        {
            PreracunajVrijednost();

            // This initial instance is replaced in both branches and only matters if the store
            // call throws.
            GrupaResponse result = new GrupaResponse();

            try
            {
                if (Id != Guid.Empty)
                {
                    result = await GrupaStore.EditDetailAsync(model);
                    if (result != null)
                    {
                        IdiNaListu();
                    }
                }
                else
                {
                    result = await GrupaStore.CreateDetailAsync(model);
                    if (result != null)
                    {
                        IdiNaListu();
                    }
                }
            }
            catch (Exception ex)
            {
                // Model is already set at this point, so the stored message is not rendered by the
                // model == null branch.
                porukaGreske = ex.Message;
            }
        }


        /// <summary>
        /// Entry point for the toolbar Spremi button. Validate() runs the data-annotation rules and
        /// updates field messages; HandleValidSubmitAsync is reached only when it returns true.
        /// </summary>
        async Task HandleSubmit()
        {
            if (editContext.Validate())
                await HandleValidSubmitAsync();
        }


        void HandleInValidSubmit()
        {
        }


        /// <summary>
        /// Undoes edits. An existing record is reloaded from the store, discarding local changes. A
        /// new record is replaced with a fresh GrupaResponse and a matching new EditContext,
        /// without the empty-string defaults SetModelAsync sets.
        /// </summary>
        async Task HandleResetAsync()
        {
            if (Id != Guid.Empty)
            {
                await SetModelAsync();
            }
            else
            {
                // A new EditContext must follow the new model; otherwise validation would keep
                // tracking the discarded instance.
                model =
                     new GrupaResponse();

                editContext = new Microsoft.AspNetCore.Components.Forms.EditContext(model);

                await Task.FromResult<Task>(null);
            }
        }

        void IdiNaListu()
        {
            // Used after a successful save and by the back and cancel buttons. It passes the
            // relative path "grupe" to AppNavigation.
            AppNavigation.NavigateTo("grupe");
        }
        /// <summary>
        /// Rounds half away from zero to two places and then formats with two fixed decimals. For
        /// example, 2.345 becomes "2.35", -2.345 becomes "-2.35" and 3 becomes "3.00".
        /// </summary>
        public string FormatTo2Dp(decimal myNumber)
        {
            myNumber = Math.Round(myNumber, 2, MidpointRounding.AwayFromZero);
            return String.Format("{0:0.00}", myNumber);
        }

        private void PreracunajVrijednost()
        {

        }

        private void PreracunajCijenu()
        {

        }

    }
}

/*
 * Shows a protected page that adds a new media record or edits an existing one, building its
 * MudBlazor UI by hand in BuildRenderTree instead of in Razor markup. Each time parameters are
 * set, the route id is copied into Id and SetModelAsync either loads the record from IMedijStore
 * or creates a blank one, pairing it with a fresh EditContext. The toolbar's save button sits
 * outside the EditForm, so it validates through HandleSubmit and then calls
 * HandleValidSubmitAsync, which edits or creates the record depending on Id. A successful save, or
 * the back or cancel button, navigates to "mediji". Load and save errors are kept in porukaGreske.
 */
using em.wasm.Models.Sifrarnici;
using em.wasm.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using System;
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Threading.Tasks;
using static MudBlazor.Icons;


namespace em.wasm.Pages.MedijiPages
{
    /// <summary>
    /// Three routes reach this component: the plain route is add mode, and the two guid routes
    /// supply id and open edit mode.
    /// </summary>
    [Authorize]
    [Route("/medijiaddedit")]
    [Route("/medijiaddedit/{id:guid}")]
    [Route("/mediji/{id:guid}")]
    public class MedijAddEditPage : ComponentBase
    {

        /// <summary>
        /// Route parameter, filled only by the guid routes and null on the plain add route.
        /// OnParametersSetAsync copies it into Id.
        /// </summary>
        [Parameter]
        public Guid? id { get; set; }

        [Inject] 
        private AppNavigation AppNavigation { get; set; }
        [Inject]
        private IMedijStore MedijStore { get; set; }
        [Inject] 
        private IJSRuntime JSRuntime { get; set; }

        private string porukaGreske;
        /// <summary>
        /// The mode switch for the whole page: Guid.Empty means add, any other value means edit. It
        /// is only overwritten when id has a value, so a null id keeps whatever value Id already
        /// holds.
        /// </summary>
        public Guid Id { get; set; } = Guid.Empty;

        /// <summary>
        /// Stays null until SetModelAsync finishes or while loading fails. BuildRenderTree renders
        /// only a status paragraph in that state, so the form's lambdas never read a null model.
        /// </summary>
        private MedijResponse model  { get; set; }
        /// <summary>
        /// Must wrap the current model instance. Each place that replaces model builds a new
        /// EditContext right after, so that validation and the field For expressions refer to the
        /// same object.
        /// </summary>
        private EditContext editContext;

        /// <summary>
        /// The numbers passed to Open/Add calls are render-tree sequence numbers that Blazor uses
        /// to diff renders. They must stay constant per source position, so reordering code should
        /// keep each call paired with its number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Before the model exists, shows either a loading text or the error message. Because
            // this is the only place porukaGreske is rendered, an error set during save, while
            // model is non-null, is not displayed.
            if (model == null)
            {
                builder.OpenElement(198, "p");
                builder.AddContent(199, porukaGreske == null ? "Učitavam..." : "Žao nam je! Došlo je do greške : " + porukaGreske);
                builder.CloseElement();
                return;
            }

            // Alatna traka s naslovom i gumbima
            builder.OpenComponent<MudContainer>(0);
            builder.AddAttribute(1, "Class", "mt-3");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudGrid>(3);
                grid.AddAttribute(4, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudItem>(5);
                    item.AddAttribute(6, "xs", 12);
                    item.AddAttribute(7, "sm", 12);
                    item.AddAttribute(8, "md", 12);
                    item.AddAttribute(9, "ChildContent", (RenderFragment)(paper =>
                    {
                        paper.OpenComponent<MudPaper>(10);
                        paper.AddAttribute(11, "Class", "d-flex");
                        paper.AddAttribute(12, "Elevation", 0);
                        // The toolbar content comes from RenderToolbar, passed as a method group
                        // converted to RenderFragment.
                        paper.AddAttribute(13, "ChildContent", (RenderFragment)RenderToolbar);
                        paper.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            builder.CloseComponent();

            // Forma
            builder.OpenComponent<MudContainer>(72);
            builder.AddAttribute(73, "MaxWidth", MaxWidth.Large);
            builder.AddAttribute(74, "Class", "my-4");
            builder.AddAttribute(75, "ChildContent", (RenderFragment)(container =>
            {
                container.OpenComponent<MudPaper>(76);
                container.AddAttribute(77, "Elevation", 4);
                container.AddAttribute(78, "Class", "pa-3");
                container.AddAttribute(79, "ChildContent", (RenderFragment)(paper =>
                {
                    // The EditForm receives the prepared editContext rather than a Model, so its
                    // validation state is the one HandleSubmit later checks with
                    // editContext.Validate().
                    paper.OpenComponent<EditForm>(80);
                    paper.AddAttribute(81, "EditContext", editContext);
                    paper.AddAttribute(82, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmitAsync));
                    paper.AddAttribute(83, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleInValidSubmit));
                    // Passed as an unmatched attribute, which EditForm puts on the rendered form
                    // element, so a form reset event runs HandleResetAsync.
                    paper.AddAttribute(84, "onreset", EventCallback.Factory.Create<EventArgs>(this, HandleResetAsync));
                    paper.AddAttribute(85, "Class", "pa-0 ma-0");
                    // The EditContext supplied by the child-content template is ignored.
                    // RenderFormContent reads the class fields model and editContext directly.
                    paper.AddAttribute(86, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormContent));
                    paper.CloseComponent();
                }));
                container.CloseComponent();
            }));
            builder.CloseComponent();

            // Floating button that scrolls the page back to the top, with a top offset of 20.
            builder.OpenComponent<MudScrollToTop>(188);
            builder.AddAttribute(189, "Class", "mr-8 mb-4");
            builder.AddAttribute(190, "TopOffset", 20);
            builder.AddAttribute(191, "ChildContent", (RenderFragment)(scroll =>
            {
                scroll.OpenComponent<MudFab>(192);
                scroll.AddAttribute(193, "Size", Size.Medium);
                scroll.AddAttribute(194, "Variant", Variant.Filled);
                scroll.AddAttribute(195, "StartIcon", Icons.Material.Filled.ArrowUpward);
                scroll.AddAttribute(196, "Color", Color.Primary);
                scroll.CloseComponent();
            }));
            builder.CloseComponent();
            // Static line breaks that leave empty space under the form so the floating button does
            // not cover the last field.
            builder.AddMarkupContent(197, "<br>\r\n   <br>\r\n   <br>");
        }

        /// <summary>
        /// Builds one flex row: a back icon, a mode-dependent title, an empty spacer, then cancel
        /// and save buttons.
        /// </summary>
        private void RenderToolbar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(14);
            builder.AddAttribute(15, "Class", "flex-grow-0 flex-shrink-0 align-self-center mx-0");
            builder.AddAttribute(16, "Elevation", 0);
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(back =>
            {
                back.OpenComponent<MudIconButton>(18);
                // Back goes to the list without saving. Unsaved edits live only in model and are
                // dropped when the page is left.
                back.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, IdiNaListu));
                back.AddAttribute(20, "Icon", Icons.Material.Outlined.ArrowBack);
                back.AddAttribute(21, "Size", Size.Medium);
                back.AddAttribute(22, "Color", Color.Primary);
                back.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudPaper>(24);
            builder.AddAttribute(25, "Class", "flex-grow-0 flex-shrink-0 align-self-center mx-0 ml-1");
            builder.AddAttribute(26, "Elevation", 0);
            builder.AddAttribute(27, "ChildContent", (RenderFragment)(title =>
            {
                // The title follows Id rather than id, so it matches the mode SetModelAsync used
                // for loading.
                if (Id != Guid.Empty)
                {
                    title.OpenComponent<MudText>(28);
                    title.AddAttribute(29, "Typo", Typo.h6);
                    title.AddAttribute(30, "ChildContent", (RenderFragment)(text => text.AddContent(31, "Izmjena medija")));
                    title.CloseComponent();
                }
                else
                {
                    title.OpenComponent<MudText>(32);
                    title.AddAttribute(33, "Typo", Typo.h6);
                    title.AddAttribute(34, "ChildContent", (RenderFragment)(text => text.AddContent(35, "Dodavanje medija")));
                    title.CloseComponent();
                }
            }));
            builder.CloseComponent();

            // Empty paper with flex-grow-1. It takes the free width of the d-flex row and pushes
            // the cancel and save buttons to the right end.
            builder.OpenComponent<MudPaper>(37);
            builder.AddAttribute(38, "Class", "flex-grow-1 flex-shrink-0 pa-2 mx-1");
            builder.AddAttribute(39, "Elevation", 0);
            builder.CloseComponent();

            builder.OpenComponent<MudPaper>(41);
            builder.AddAttribute(42, "Class", "flex-grow-0 flex-shrink-0 mx-1 align-self-center");
            builder.AddAttribute(43, "Elevation", 0);
            builder.AddAttribute(44, "ChildContent", (RenderFragment)(cancel =>
            {
                cancel.OpenComponent<MudTooltip>(45);
                cancel.AddAttribute(46, "Text", "Odustani od spremanja");
                cancel.AddAttribute(47, "ChildContent", (RenderFragment)(button =>
                {
                    button.OpenComponent<MudButton>(48);
                    button.AddAttribute(49, "StartIcon", Icons.Material.Outlined.Cancel);
                    button.AddAttribute(50, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, IdiNaListu));
                    button.AddAttribute(51, "Variant", Variant.Outlined);
                    button.AddAttribute(52, "Color", Color.Primary);
                    button.AddAttribute(53, "Class", "mx-1");
                    button.AddAttribute(54, "ChildContent", (RenderFragment)(text => text.AddContent(55, "Odustani")));
                    button.CloseComponent();
                }));
                cancel.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudPaper>(57);
            builder.AddAttribute(58, "Class", "flex-grow-0 flex-shrink-0 align-self-center");
            builder.AddAttribute(59, "Elevation", 0);
            builder.AddAttribute(60, "ChildContent", (RenderFragment)(save =>
            {
                save.OpenComponent<MudTooltip>(61);
                save.AddAttribute(62, "Text", "Spremi promjene");
                save.AddAttribute(63, "ChildContent", (RenderFragment)(button =>
                {
                    button.OpenComponent<MudButton>(64);
                    // This button is outside the EditForm, so clicking it does not submit the
                    // form. HandleSubmit runs validation explicitly instead.
                    button.AddAttribute(65, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleSubmit));
                    button.AddAttribute(66, "StartIcon", Icons.Material.Outlined.Save);
                    button.AddAttribute(67, "Variant", Variant.Filled);
                    button.AddAttribute(68, "Color", Color.Error);
                    button.AddAttribute(69, "Class", "ml-1");
                    button.AddAttribute(70, "ChildContent", (RenderFragment)(text => text.AddContent(71, "Spremi")));
                    button.CloseComponent();
                }));
                save.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Form body. DataAnnotationsValidator comes first so it attaches to the EditForm's
        /// EditContext before any field is validated.
        /// </summary>
        private void RenderFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(87);
            builder.CloseComponent();

            builder.OpenComponent<MudCard>(89);
            builder.AddAttribute(90, "Elevation", 0);
            builder.AddAttribute(91, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardHeader>(92);
                card.AddAttribute(93, "CardHeaderContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<MudPaper>(94);
                    header.AddAttribute(95, "Class", "d-flex ma-0 pa-0");
                    header.AddAttribute(96, "Elevation", 0);
                    header.AddAttribute(97, "ChildContent", (RenderFragment)(paper =>
                    {
                        paper.OpenComponent<MudText>(98);
                        paper.AddAttribute(99, "Typo", Typo.h6);
                        paper.AddAttribute(100, "ChildContent", (RenderFragment)(text =>
                        {
                            text.OpenComponent<MudTooltip>(101);
                            text.AddAttribute(102, "Text", "Naziv medija");
                            // The header repeats the current MediaName. Because ValueChanged
                            // updates model and re-renders, the header follows typing live.
                            text.AddAttribute(103, "ChildContent", (RenderFragment)(tip => tip.AddContent(104, model.MediaName)));
                            text.CloseComponent();
                        }));
                        paper.CloseComponent();

                        paper.OpenComponent<MudText>(106);
                        paper.AddAttribute(107, "Typo", Typo.h6);
                        paper.AddAttribute(108, "Class", "ml-1");
                        paper.AddAttribute(109, "ChildContent", (RenderFragment)(text =>
                        {
                            text.OpenComponent<MudTooltip>(110);
                            text.AddAttribute(111, "Text", "Naziv datoteke");
                            text.AddAttribute(112, "ChildContent", (RenderFragment)(tip =>
                            {
                                // The file name is shown in parentheses only when it is non-empty.
                                // For example, "a.png" renders as "(a.png)", and null or ""
                                // renders nothing.
                                if (!string.IsNullOrEmpty(model.FileName))
                                {
                                    tip.OpenElement(113, "span");
                                    tip.AddContent(114, "(");
                                    tip.AddContent(115, model.FileName);
                                    tip.AddContent(116, ")");
                                    tip.CloseElement();
                                }
                            }));
                            text.CloseComponent();
                        }));
                        paper.CloseComponent();
                    }));
                    header.CloseComponent();
                }));
                card.CloseComponent();

                card.OpenComponent<MudCardContent>(118);
                card.AddAttribute(119, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<MudGrid>(120);
                    content.AddAttribute(121, "ChildContent", (RenderFragment)(grid =>
                    {
                        grid.OpenComponent<MudItem>(122);
                        grid.AddAttribute(123, "xs", 12);
                        grid.AddAttribute(124, "sm", 12);
                        grid.AddAttribute(125, "md", 12);
                        grid.AddAttribute(126, "ChildContent", (RenderFragment)(field =>
                        {
                            field.OpenComponent<MudTextField<string>>(127);
                            // Immediate makes the field push its value on each input instead of on
                            // blur, so model and the header update while the user types.
                            field.AddAttribute(128, "Immediate", true);
                            field.AddAttribute(129, "autocomplete", "false");
                            field.AddAttribute(130, "Required", true);
                            // For ties the field to model.MediaName so that validation messages
                            // from the EditContext appear under this field.
                            field.AddAttribute(131, "For", (Expression<Func<string>>)(() => model.MediaName));
                            field.AddAttribute(132, "Label", "Naziv medija");
                            field.AddAttribute(133, "Variant", Variant.Outlined);
                            field.AddAttribute(134, "Margin", Margin.Dense);
                            field.AddAttribute(135, "Placeholder", "Naziv medija");
                            field.AddAttribute(136, "Value", model.MediaName);
                            // The callback is created with this as receiver, so after each
                            // assignment the page re-renders with the new value.
                            field.AddAttribute(137, "ValueChanged", EventCallback.Factory.Create<string>(this, value => model.MediaName = value));
                            field.CloseComponent();
                        }));
                        grid.CloseComponent();

                        grid.OpenComponent<MudItem>(139);
                        grid.AddAttribute(140, "xs", 12);
                        grid.AddAttribute(141, "sm", 12);
                        grid.AddAttribute(142, "md", 12);
                        grid.AddAttribute(143, "ChildContent", (RenderFragment)(field =>
                        {
                            field.OpenComponent<MudTextField<string>>(144);
                            field.AddAttribute(145, "Immediate", true);
                            field.AddAttribute(146, "autocomplete", "false");
                            field.AddAttribute(147, "For", (Expression<Func<string>>)(() => model.FileName));
                            field.AddAttribute(148, "Label", "Naziv datoteke");
                            field.AddAttribute(149, "Variant", Variant.Outlined);
                            field.AddAttribute(150, "Margin", Margin.Dense);
                            field.AddAttribute(151, "Placeholder", "Naziv datoteke");
                            field.AddAttribute(152, "Value", model.FileName);
                            field.AddAttribute(153, "ValueChanged", EventCallback.Factory.Create<string>(this, value => model.FileName = value));
                            field.CloseComponent();
                        }));
                        grid.CloseComponent();

                        grid.OpenComponent<MudItem>(155);
                        grid.AddAttribute(156, "xs", 12);
                        grid.AddAttribute(157, "sm", 12);
                        grid.AddAttribute(158, "md", 12);
                        grid.AddAttribute(159, "ChildContent", (RenderFragment)(field =>
                        {
                            field.OpenComponent<MudTextField<string>>(160);
                            // Url is read-only here. Its placeholder says it is filled
                            // automatically after a file is loaded, and this form never edits it.
                            field.AddAttribute(161, "ReadOnly", true);
                            field.AddAttribute(162, "Immediate", true);
                            field.AddAttribute(163, "autocomplete", "false");
                            field.AddAttribute(164, "For", (Expression<Func<string>>)(() => model.Url));
                            field.AddAttribute(165, "Label", "Url");
                            field.AddAttribute(166, "Variant", Variant.Outlined);
                            field.AddAttribute(167, "Margin", Margin.Dense);
                            field.AddAttribute(168, "Placeholder", "(popunjava se samostalno nakon učitavanja datoteke)");
                            field.AddAttribute(169, "Value", model.Url);
                            field.AddAttribute(170, "ValueChanged", EventCallback.Factory.Create<string>(this, value => model.Url = value));
                            field.CloseComponent();
                        }));
                        grid.CloseComponent();

                        grid.OpenComponent<MudItem>(172);
                        grid.AddAttribute(173, "xs", 12);
                        grid.AddAttribute(174, "sm", 12);
                        grid.AddAttribute(175, "md", 12);
                        grid.AddAttribute(176, "ChildContent", (RenderFragment)(field =>
                        {
                            field.OpenComponent<MudTextField<string>>(177);
                            // Five text lines make the description a multi-line input.
                            field.AddAttribute(178, "Lines", 5);
                            field.AddAttribute(179, "Immediate", true);
                            field.AddAttribute(180, "autocomplete", "false");
                            field.AddAttribute(181, "For", (Expression<Func<string>>)(() => model.Description));
                            field.AddAttribute(182, "Label", "Opis");
                            field.AddAttribute(183, "Variant", Variant.Outlined);
                            field.AddAttribute(184, "Margin", Margin.Dense);
                            field.AddAttribute(185, "Placeholder", "Opis");
                            field.AddAttribute(186, "Value", model.Description);
                            field.AddAttribute(187, "ValueChanged", EventCallback.Factory.Create<string>(this, value => model.Description = value));
                            field.CloseComponent();
                        }));
                        grid.CloseComponent();
                    }));
                    content.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs on every parameter change, not only the first, so moving between two guid routes on
        /// the same component reloads the record.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            if (id.HasValue)
            {
                Id = id.Value;
            }

            // Called even when id is null. Id then still decides between loading a record and
            // creating a blank one.
            await SetModelAsync();
        }
        /// <summary>
        /// Fills model and editContext for the current Id. Callers: OnParametersSetAsync, and
        /// HandleResetAsync in edit mode.
        /// </summary>
        private async Task SetModelAsync()
        {

            try
            {
                if (Id != Guid.Empty)
                {
                    // If the store throws, model is not assigned and keeps its previous value. On
                    // the first load it stays null, so the error paragraph is shown.
                    model = await MedijStore.GetDetailById(Id);
                    editContext = new EditContext(model);
                }
                else
                {
                    // A blank record with every listed string set to "" and MediaSize 0, so bound
                    // text fields start empty.
                    model = new MedijResponse() {  Url ="", Type ="", MediaName="",FileName ="", SecretFileName="", MediaSize =0 };
                    editContext = new EditContext(model);
                    await Task.FromResult<Task>(null);
                }
            }
            catch (Exception ex)
            {
                // Only the message is kept. The exception is not rethrown, so the page stays where
                // it is.
                porukaGreske = ex.Message;
            }
        }

        /// <summary>
        /// Shared save path for EditForm's OnValidSubmit and the toolbar's HandleSubmit. Both reach
        /// it only after validation passes.
        /// </summary>
        private async Task HandleValidSubmitAsync()
        {
            PreracunajVrijednost();
            MedijResponse returnValue = new MedijResponse();
            try
            {
                // Treqba update
                if (Id != Guid.Empty)
                {
                    // Edit mode sends the whole model. Navigation happens only when the store
                    // returns a non-null result. With a null result, the user stays on the form
                    // with the edits kept.
                    var rsp = await MedijStore.EditDetailAsync(model);
                    if (rsp != null)
                    {
                        IdiNaListu();
                    }

                }
                else
                {
                    // Insert
                    var rsp = await MedijStore.CreateDetailAsync(model);
                    // Insert follows the same rule: a non-null result from CreateDetailAsync leads
                    // back to the list, anything else leaves the form open.
                    if (rsp != null)
                    {
                        IdiNaListu();
                    }
                }
            }
            catch (Exception ex)
            {
                // Both store calls report failures here. Since model is non-null at this point,
                // BuildRenderTree does not show this message.
                porukaGreske = ex.Message;
            }

        }


        /// <summary>
        /// Validate raises the EditContext's validation request that DataAnnotationsValidator
        /// handles, and returns true only when no validation messages remain. An invalid form
        /// therefore just shows its messages and saves nothing.
        /// </summary>
        private async Task HandleSubmit()
        {
            if (editContext.Validate())
            {
                await HandleValidSubmitAsync();
            }
        }

        private void HandleInValidSubmit()
        {
        }


        /// <summary>
        /// In edit mode, reset reloads the stored record and discards local edits. In add mode, it
        /// replaces the model with a fresh instance.
        /// </summary>
        private async Task HandleResetAsync()
        {
            if (Id != Guid.Empty)
            {
                await SetModelAsync();
            }
            else
            {
                //  Ponovo čistimo FORMU
                model = new MedijResponse();
                editContext = new EditContext(model);
                await Task.FromResult<Task>(null);
            }
        }
        /// <summary>
        /// Shared exit used by the back and cancel buttons and after a successful save. It passes
        /// the relative path "mediji" to the injected AppNavigation.
        /// </summary>
        private void IdiNaListu()
        {
            AppNavigation.NavigateTo("mediji");
        }

        /// <summary>
        /// Rounds to two places with halves moving away from zero, then formats with exactly two
        /// decimals. For example, 2.345 becomes 2.35 and gives "2.35", and 3 gives "3.00".
        /// string.Format uses the current culture's decimal separator.
        /// </summary>
        public string FormatTo2Dp(decimal myNumber)
        {
            // Formatiranje na dvije decimale
            myNumber = Math.Round(myNumber, 2, MidpointRounding.AwayFromZero);
            return string.Format("{0:0.00}", myNumber);
        }
        private void PreracunajVrijednost()
        {

        }
        private void PreracunajCijenu()
        {
        }

    }
}

/*
 * Renders a page for adding or editing one catalogue record with two text fields, Naziv and
 * Oznaka, and saves it through the injected catalogue store. When parameters arrive,
 * OnParametersSetAsync copies the route id into Id, and SetModelAsync either loads the record or
 * builds a blank one, then pairs it with a fresh EditContext. BuildRenderTree shows only a loading
 * or error paragraph while model is null; after that it shows a toolbar, the form and a
 * scroll-to-top button. The toolbar's save button validates the shared EditContext and calls
 * HandleValidSubmitAsync, which updates or creates the record depending on Id and returns to the
 * list when the store gives back a non-null result. Id, model, editContext and porukaGreske are
 * the state these methods share.
 */
using System.Linq.Expressions;
using em.wasm.Models.Sifrarnici;
using em.wasm.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace em.wasm.Pages.KataloziPages
{
    /// <summary>
    /// Only authenticated users can reach the page. The route without a segment opens it in add
    /// mode, and the two routes with a guid segment open an existing record; the guid constraint
    /// means other segment values do not match these routes.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize]
    [Route("/kataloziaddedit")]
    [Route("/kataloziaddedit/{id:guid}")]
    [Route("/katalozi/{id:guid}")]

    public class KatalogAddEdit : ComponentBase
    {
        /// <summary>
        /// Used only by IdiNaListu to leave the page.
        /// </summary>
        [Inject] private AppNavigation AppNavigation { get; set; }
        /// <summary>
        /// Provides the three store calls the page makes: GetDetailById when loading,
        /// EditDetailAsync when saving an existing record, and CreateDetailAsync when saving a new
        /// one.
        /// </summary>
        [Inject] private IKatalogStore KatalogStore { get; set; }
        [Inject] private IJSRuntime JSRuntime { get; set; }

        /// <summary>
        /// Acts as the mode switch: Guid.Empty means add and any other value means edit. The page
        /// title, SetModelAsync, HandleValidSubmitAsync and HandleResetAsync all read it.
        /// </summary>
        public Guid Id { get; set; } = Guid.Empty;

        /// <summary>
        /// Holds the message of the last exception caught while loading or saving. BuildRenderTree
        /// displays it only while model is null.
        /// </summary>
        string porukaGreske;


        /// <summary>
        /// Bound from the route. It is nullable because /kataloziaddedit supplies no segment, and
        /// in that case OnParametersSetAsync leaves Id unchanged.
        /// </summary>
        [Parameter] public Guid? id { get; set; }


        /// <summary>
        /// Stays null until SetModelAsync assigns it. If loading throws, it stays null, and the
        /// error text is shown in place of the form.
        /// </summary>
        private KatalogResponse? model;

        /// <summary>
        /// Rebuilt every time model is replaced, so the field states and validation messages always
        /// refer to the current model instance. HandleSubmit validates through it.
        /// </summary>
        private EditContext editContext;

        /// <summary>
        /// Builds the component's render tree by hand. Each call site keeps a fixed sequence number
        /// so the renderer can match elements between renders; a new element therefore needs its
        /// own unused constant rather than a computed value.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Guards every later reference to model.Naziv and model.Oznaka. Nothing else is
            // emitted until a model exists.
            if (model == null)
            {
                builder.OpenElement(163, "p");
                // With porukaGreske still null this is the loading text; once SetModelAsync has
                // caught an exception, the text includes the exception message.
                builder.AddContent(164, porukaGreske == null ? "Učitavam..." : "Žao nam je! Došlo je do greške : " + porukaGreske);
                builder.CloseElement();
                return;
            }

            builder.OpenComponent<MudContainer>(0);
            builder.AddAttribute(1, "Class", "mt-3");
            // The toolbar is a single row of flex children: back button, title, an empty spacer,
            // then the cancel and save buttons.
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<MudGrid>(3);
                toolbar.AddAttribute(4, "ChildContent", (RenderFragment)(toolbarGrid =>
                {
                    toolbarGrid.OpenComponent<MudItem>(5);
                    toolbarGrid.AddAttribute(6, "xs", 12);
                    toolbarGrid.AddAttribute(7, "sm", 12);
                    toolbarGrid.AddAttribute(8, "md", 12);
                    toolbarGrid.AddAttribute(9, "ChildContent", (RenderFragment)(toolbarItem =>
                    {
                        toolbarItem.OpenComponent<MudPaper>(10);
                        toolbarItem.AddAttribute(11, "Class", "d-flex");
                        toolbarItem.AddAttribute(12, "Elevation", 0);
                        toolbarItem.AddAttribute(13, "ChildContent", (RenderFragment)(row =>
                        {
                            row.OpenComponent<MudPaper>(14);
                            row.AddAttribute(15, "Class", "flex-grow-0 flex-shrink-0 align-self-center mx-0");
                            row.AddAttribute(16, "Elevation", 0);
                            row.AddAttribute(17, "ChildContent", (RenderFragment)(back =>
                            {
                                back.OpenComponent<MudIconButton>(18);
                                // The back button navigates to the list without saving; any
                                // unsaved edits are simply left behind.
                                back.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, IdiNaListu));
                                back.AddAttribute(20, "Icon", Icons.Material.Outlined.ArrowBack);
                                back.AddAttribute(21, "Size", Size.Medium);
                                back.AddAttribute(22, "Color", Color.Primary);
                                back.CloseComponent();
                            }));
                            row.CloseComponent();

                            row.OpenComponent<MudPaper>(24);
                            row.AddAttribute(25, "Class", "flex-grow-0 flex-shrink-0 align-self-center mx-0 ml-1");
                            row.AddAttribute(26, "Elevation", 0);
                            row.AddAttribute(27, "ChildContent", (RenderFragment)(title =>
                            {
                                // Picks the edit heading when Id holds a record key and the add
                                // heading otherwise, so the title follows the same switch as
                                // saving.
                                if (Id != Guid.Empty)
                                {
                                    title.OpenComponent<MudText>(28);
                                    title.AddAttribute(29, "Typo", Typo.h6);
                                    title.AddAttribute(30, "ChildContent", (RenderFragment)(text => text.AddContent(31, "Izmjena kataloga")));
                                    title.CloseComponent();
                                }
                                else
                                {
                                    title.OpenComponent<MudText>(32);
                                    title.AddAttribute(33, "Typo", Typo.h6);
                                    title.AddAttribute(34, "ChildContent", (RenderFragment)(text => text.AddContent(35, "Dodavanje kataloga")));
                                    title.CloseComponent();
                                }
                            }));
                            row.CloseComponent();

                            // This empty paper has flex-grow-1 and no content. It takes up the
                            // free width and pushes the cancel and save buttons to the right edge.
                            row.OpenComponent<MudPaper>(37);
                            row.AddAttribute(38, "Class", "flex-grow-1 flex-shrink-0 pa-2 mx-1");
                            row.AddAttribute(39, "Elevation", 0);
                            row.CloseComponent();

                            row.OpenComponent<MudPaper>(41);
                            row.AddAttribute(42, "Class", "flex-grow-0 flex-shrink-0 mx-1 align-self-center");
                            row.AddAttribute(43, "Elevation", 0);
                            row.AddAttribute(44, "ChildContent", (RenderFragment)(cancel =>
                            {
                                cancel.OpenComponent<MudTooltip>(45);
                                cancel.AddAttribute(46, "Text", "Odustani od spremanja");
                                cancel.AddAttribute(47, "ChildContent", (RenderFragment)(cancelTooltip =>
                                {
                                    cancelTooltip.OpenComponent<MudButton>(48);
                                    cancelTooltip.AddAttribute(49, "StartIcon", Icons.Material.Outlined.Cancel);
                                    // Cancel does the same thing as the back arrow: it calls
                                    // IdiNaListu directly, without validating or saving.
                                    cancelTooltip.AddAttribute(50, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, IdiNaListu));
                                    cancelTooltip.AddAttribute(51, "Variant", Variant.Outlined);
                                    cancelTooltip.AddAttribute(52, "Color", Color.Primary);
                                    cancelTooltip.AddAttribute(53, "Class", "mx-1");
                                    cancelTooltip.AddAttribute(54, "ChildContent", (RenderFragment)(text => text.AddContent(55, "Odustani")));
                                    cancelTooltip.CloseComponent();
                                }));
                                cancel.CloseComponent();
                            }));
                            row.CloseComponent();

                            row.OpenComponent<MudPaper>(57);
                            row.AddAttribute(58, "Class", "flex-grow-0 flex-shrink-0 align-self-center");
                            row.AddAttribute(59, "Elevation", 0);
                            row.AddAttribute(60, "ChildContent", (RenderFragment)(save =>
                            {
                                save.OpenComponent<MudTooltip>(61);
                                save.AddAttribute(62, "Text", "Spremi promjene");
                                save.AddAttribute(63, "ChildContent", (RenderFragment)(saveTooltip =>
                                {
                                    saveTooltip.OpenComponent<MudButton>(64);
                                    // This button sits in the toolbar, outside the EditForm, so it
                                    // does not submit the form. It calls HandleSubmit, which
                                    // validates the shared editContext itself.
                                    saveTooltip.AddAttribute(65, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleSubmit));
                                    saveTooltip.AddAttribute(66, "StartIcon", Icons.Material.Outlined.Save);
                                    saveTooltip.AddAttribute(67, "Variant", Variant.Filled);
                                    saveTooltip.AddAttribute(68, "Color", Color.Error);
                                    saveTooltip.AddAttribute(69, "Class", "ml-1");
                                    saveTooltip.AddAttribute(70, "ChildContent", (RenderFragment)(text => text.AddContent(71, "Spremi")));
                                    saveTooltip.CloseComponent();
                                }));
                                save.CloseComponent();
                            }));
                            row.CloseComponent();
                        }));
                        toolbarItem.CloseComponent();
                    }));
                    toolbarGrid.CloseComponent();
                }));
                toolbar.CloseComponent();
            }));
            builder.CloseComponent();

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
                    paper.OpenComponent<EditForm>(80);
                    // The form is driven by the component's own editContext rather than a Model
                    // parameter, so HandleSubmit and the form see the same validation state.
                    paper.AddAttribute(81, "EditContext", editContext);
                    // These callbacks fire only when the form element itself is submitted; the
                    // toolbar save button takes the HandleSubmit path instead.
                    paper.AddAttribute(82, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmitAsync));
                    paper.AddAttribute(83, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleInValidSubmit));
                    // Passed through as the form element's onreset attribute; the handler reloads
                    // or replaces the model.
                    paper.AddAttribute(84, "onreset", EventCallback.Factory.Create<EventArgs>(this, HandleResetAsync));
                    paper.AddAttribute(85, "Class", "pa-0 ma-0");
                    paper.AddAttribute(86, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                    {
                        // Registers data-annotation validation on the cascaded editContext. This
                        // is what gives editContext.Validate() in HandleSubmit rules to check.
                        form.OpenComponent<DataAnnotationsValidator>(87);
                        form.CloseComponent();

                        form.OpenComponent<MudCard>(89);
                        form.AddAttribute(90, "Elevation", 0);
                        form.AddAttribute(91, "ChildContent", (RenderFragment)(card =>
                        {
                            card.OpenComponent<MudCardHeader>(92);
                            card.AddAttribute(93, "CardHeaderContent", (RenderFragment)(header =>
                            {
                                header.OpenComponent<MudPaper>(94);
                                header.AddAttribute(95, "Class", "d-flex ma-0 pa-0");
                                header.AddAttribute(96, "Elevation", 0);
                                header.AddAttribute(97, "ChildContent", (RenderFragment)(headerRow =>
                                {
                                    headerRow.OpenComponent<MudText>(98);
                                    headerRow.AddAttribute(99, "Typo", Typo.h6);
                                    headerRow.AddAttribute(100, "ChildContent", (RenderFragment)(nazivText =>
                                    {
                                        nazivText.OpenComponent<MudTooltip>(101);
                                        nazivText.AddAttribute(102, "Text", "Naziv");
                                        // Shows the current model.Naziv. Because the text fields
                                        // update the model on every keystroke and their callbacks
                                        // re-render this component, the header follows the input
                                        // as the user types.
                                        nazivText.AddAttribute(103, "ChildContent", (RenderFragment)(text => text.AddContent(104, model.Naziv)));
                                        nazivText.CloseComponent();
                                    }));
                                    headerRow.CloseComponent();

                                    headerRow.OpenComponent<MudText>(106);
                                    headerRow.AddAttribute(107, "Typo", Typo.h6);
                                    headerRow.AddAttribute(108, "Class", "ml-1");
                                    headerRow.AddAttribute(109, "ChildContent", (RenderFragment)(oznakaText =>
                                    {
                                        oznakaText.OpenComponent<MudTooltip>(110);
                                        oznakaText.AddAttribute(111, "Text", "Oznaka");
                                        oznakaText.AddAttribute(112, "ChildContent", (RenderFragment)(text =>
                                        {
                                            // The parentheses are emitted as separate markup
                                            // around the Oznaka value, so an Oznaka of AB renders
                                            // as (AB).
                                            text.AddMarkupContent(113, "(");
                                            text.AddContent(114, model.Oznaka);
                                            text.AddMarkupContent(115, ")");
                                        }));
                                        oznakaText.CloseComponent();
                                    }));
                                    headerRow.CloseComponent();
                                }));
                                header.CloseComponent();
                            }));
                            card.CloseComponent();

                            card.OpenComponent<MudCardContent>(117);
                            card.AddAttribute(118, "ChildContent", (RenderFragment)(content =>
                            {
                                content.OpenComponent<MudGrid>(119);
                                content.AddAttribute(120, "ChildContent", (RenderFragment)(fields =>
                                {
                                    fields.OpenComponent<MudItem>(121);
                                    fields.AddAttribute(122, "xs", 12);
                                    fields.AddAttribute(123, "sm", 12);
                                    fields.AddAttribute(124, "md", 6);
                                    fields.AddAttribute(125, "ChildContent", (RenderFragment)(nazivField =>
                                    {
                                        // Immediate makes the field raise ValueChanged on each
                                        // input rather than only on blur.
                                        nazivField.OpenComponent<MudTextField<string>>(126);
                                        nazivField.AddAttribute(127, "Immediate", true);
                                        nazivField.AddAttribute(128, "spellcheck", "false");
                                        nazivField.AddAttribute(129, "AutoFocus", true);
                                        // Identifies the model property this field represents, so
                                        // the validator's messages for Naziv appear under this
                                        // field.
                                        nazivField.AddAttribute(130, "For", (Expression<Func<string>>)(() => model.Naziv));
                                        nazivField.AddAttribute(131, "Label", "Naziv");
                                        nazivField.AddAttribute(132, "Variant", Variant.Outlined);
                                        nazivField.AddAttribute(133, "Margin", Margin.Dense);
                                        nazivField.AddAttribute(134, "Placeholder", "Naziv");
                                        nazivField.AddAttribute(135, "Value", model.Naziv);
                                        // Writes the edited text back into the model. Creating the
                                        // callback with this makes this component re-render after
                                        // each change.
                                        nazivField.AddAttribute(136, "ValueChanged", EventCallback.Factory.Create<string>(this, value => model.Naziv = value));
                                        nazivField.CloseComponent();
                                    }));
                                    fields.CloseComponent();

                                    fields.OpenComponent<MudItem>(138);
                                    fields.AddAttribute(139, "xs", 12);
                                    fields.AddAttribute(140, "sm", 12);
                                    fields.AddAttribute(141, "md", 6);
                                    fields.AddAttribute(142, "ChildContent", (RenderFragment)(oznakaField =>
                                    {
                                        oznakaField.OpenComponent<MudTextField<string>>(143);
                                        oznakaField.AddAttribute(144, "Immediate", true);
                                        oznakaField.AddAttribute(145, "spellcheck", "false");
                                        // Same binding pattern as the Naziv field, applied to
                                        // model.Oznaka; this field does not take autofocus.
                                        oznakaField.AddAttribute(146, "For", (Expression<Func<string>>)(() => model.Oznaka));
                                        oznakaField.AddAttribute(147, "Label", "Oznaka");
                                        oznakaField.AddAttribute(148, "Variant", Variant.Outlined);
                                        oznakaField.AddAttribute(149, "Margin", Margin.Dense);
                                        oznakaField.AddAttribute(150, "Placeholder", "Oznaka");
                                        oznakaField.AddAttribute(151, "Value", model.Oznaka);
                                        oznakaField.AddAttribute(152, "ValueChanged", EventCallback.Factory.Create<string>(this, value => model.Oznaka = value));
                                        oznakaField.CloseComponent();
                                    }));
                                    fields.CloseComponent();
                                }));
                                content.CloseComponent();
                            }));
                            card.CloseComponent();
                        }));
                        form.CloseComponent();
                    }));
                    paper.CloseComponent();
                }));
                container.CloseComponent();
            }));
            builder.CloseComponent();

            // Adds a floating button that appears once the page has scrolled past the 20-pixel
            // offset and returns the view to the top.
            builder.OpenComponent<MudScrollToTop>(153);
            builder.AddAttribute(154, "Class", "mr-8 mb-4");
            builder.AddAttribute(155, "TopOffset", 20);
            builder.AddAttribute(156, "ChildContent", (RenderFragment)(scroll =>
            {
                scroll.OpenComponent<MudFab>(157);
                scroll.AddAttribute(158, "Size", Size.Medium);
                scroll.AddAttribute(159, "Variant", Variant.Filled);
                scroll.AddAttribute(160, "StartIcon", Icons.Material.Filled.ArrowUpward);
                scroll.AddAttribute(161, "Color", Color.Primary);
                scroll.CloseComponent();
            }));
            builder.CloseComponent();
            // Adds blank space below the content so the floating button does not cover the last
            // form row.
            builder.AddMarkupContent(162, "<br>\r\n   <br>\r\n   <br>");
        }

        /// <summary>
        /// Runs on the first render and again whenever the route parameters change on the same
        /// component instance, for example when moving from one /katalozi/{id} URL to another, so
        /// the model is reloaded each time.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            if (id.HasValue)
            {
                // Only a supplied id overwrites Id. On a route without the segment, Id keeps its
                // current value, which is Guid.Empty on a new instance.
                Id = id.Value;
            }
            // Awaiting here keeps model null until the load finishes, so the first render shows
            // the loading text.
            await SetModelAsync();
        }

        /// <summary>
        /// Chooses between loading and blank creation using Id. Any exception, including one from
        /// the store, is reduced to its message in porukaGreske and leaves model unchanged.
        /// </summary>
        private async Task SetModelAsync()
        {
            try
            {


                if (Id != Guid.Empty)
                {
                    // If the store returns null, EditContext rejects the null model in the next
                    // line. Control then reaches the catch, and the error text is shown.
                    model = await KatalogStore.GetDetailById(Id);
                    editContext = new(model);
                }
                else
                {
                    // Starting with empty strings rather than nulls gives both text fields and the
                    // header a defined value from the first render.
                    model = new KatalogResponse
                    {
                        Naziv = "",
                        Oznaka = ""
                    };
                    editContext = new(model);
                    await Task.FromResult<Task>(null);
                }
            }
            catch (Exception ex)
            {
                // The exception is not rethrown; the next render shows its message if model is
                // still null.
                porukaGreske = ex.Message;
            }

        }

        /// <summary>
        /// Saves the current model: an existing record is updated when Id is set, otherwise a new
        /// one is created. The page navigates away only when the store returns a non-null result; a
        /// null result leaves the form open with the user's input intact.
        /// </summary>
        private async Task HandleValidSubmitAsync()
        {
            PreracunajVrijednost();
            KatalogResponse? result = new();

            try
            {
                if (Id != Guid.Empty)
                {
                    // Sends the whole edited model; the returned object is checked only for null
                    // and is not copied back into model.
                    result = await KatalogStore.EditDetailAsync(model);

                    if (result != null)
                    {
                        IdiNaListu();
                    }
                }
                else
                {

                    // Add mode creates the record. Id stays Guid.Empty, so a second save before
                    // leaving would create another record.
                    result = await KatalogStore.CreateDetailAsync(model);

                    if (result != null)
                    {
                        IdiNaListu();
                    }
                }
            }
            catch (Exception ex)
            {
                // Here model is already non-null, so the stored message is not displayed by
                // BuildRenderTree and the form stays as it was.
                porukaGreske = ex.Message;
            }
        }

        /// <summary>
        /// Entry point for the toolbar save button. It runs all registered validators on
        /// editContext and saves only when they report no messages.
        /// </summary>
        private async Task HandleSubmit()
        {
            // Validate also records the messages that the fields display, so a failing check shows
            // the errors and skips the save.
            if (editContext.Validate())
            {
                await HandleValidSubmitAsync();
            }
        }

        private void HandleInValidSubmit()
        {
        }

        /// <summary>
        /// Edit mode reloads the stored record through SetModelAsync, discarding local edits. Add
        /// mode replaces the model and its EditContext with a fresh instance.
        /// </summary>
        private async Task HandleResetAsync()
        {
            if (Id != Guid.Empty)
            {
                await SetModelAsync();
            }
            else
            {

                // This instance is built with KatalogResponse's own defaults rather than the empty
                // strings SetModelAsync assigns.
                model = new KatalogResponse();
                editContext = new(model);
                await Task.FromResult<Task>(null);
            }
        }

        /// <summary>
        /// Navigates to the catalogue list route; the close, cancel and successful save paths all
        /// end here.
        /// </summary>
        private void IdiNaListu()
        {
            AppNavigation.NavigateTo("katalozi");
        }

        /// <summary>
        /// Rounds to two places with midpoint values rounded away from zero, then formats with
        /// exactly two decimals using the current culture's separator. For example, 1.005 becomes
        /// 1.01 and is shown as "1.01", 2.5 is shown as "2.50", and -2.345 becomes -2.35.
        /// </summary>
        public string FormatTo2Dp(decimal myNumber)
        {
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

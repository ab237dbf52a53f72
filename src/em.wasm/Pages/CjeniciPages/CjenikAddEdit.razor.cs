/*
 * Renders an authorized page for adding or editing a single price list (cjenik) record, with a
 * name, a colour and a description, and saves it through the injected ICjenikStore. Lifecycle runs
 * first: OnParametersSetAsync copies the route id into Id, and SetModelAsync either loads the
 * record or builds a blank one, then pairs it with a fresh EditContext. BuildRenderTree then
 * composes the toolbar, form, card header and fields, whose value callbacks write straight into
 * model. Saving starts from the toolbar button, which validates the shared EditContext and calls
 * the store's edit or create method. A non-null result navigates back to the list.
 */
using em.wasm.Components;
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
using System.Threading.Tasks;

namespace em.wasm.Pages.CjeniciPages
{
    /// <summary>
    /// The page is reachable with no id (add mode) or with a Guid id on two route prefixes (edit
    /// mode); the render tree is built by hand in C#, so every sequence number passed to the
    /// builder must stay constant for its call site for Blazor's diffing to match frames.
    /// </summary>
    [Authorize]
    [Route("/cjeniciaddedit")]
    [Route("/cjeniciaddedit/{id:guid}")]
    [Route("/cjenici/{id:guid}")]
    public class CjenikAddEdit : ComponentBase
    {
        [Inject] private AppNavigation AppNavigation { get; set; }
        [Inject] private ICjenikStore CjenikStore { get; set; }
        [Inject] private IJSRuntime JSRuntime { get; set; }

        /// <summary>
        /// Route parameter; null on the add route, and only read in OnParametersSetAsync, where it
        /// is copied into Id.
        /// </summary>
        [Parameter] public Guid? id { get; set; }
        /// <summary>
        /// Null until SetModelAsync succeeds; while it is null the page renders only the loading or
        /// error paragraph.
        /// </summary>
        private CjenikResponse model { get; set; }
        /// <summary>
        /// Set from a caught exception's message; it is rendered only while model is null, so after
        /// a failed first load the page shows it in place of the form.
        /// </summary>
        private string porukaGreske;

        /// <summary>
        /// Guid.Empty means add mode and any other value means edit mode; this decides the toolbar
        /// title, which store method saves, and how reset behaves.
        /// </summary>
        public Guid Id { get; set; } = Guid.Empty;
        /// <summary>
        /// Recreated whenever model is replaced, so validation state always tracks the current
        /// model instance.
        /// </summary>
        private EditContext editContext;

        /// <summary>
        /// Builds three blocks in order: a full-width toolbar container, a large paper container
        /// holding the form, and a scroll-to-top button, followed by raw line breaks.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Early exit keeps the rest of the tree, which dereferences model, from running before
            // data exists.
            if (model == null)
            {
                builder.OpenElement(179, "p");
                builder.AddContent(180, porukaGreske == null ? "Učitavam..." : "Žao nam je! Došlo je do greške : " + porukaGreske);
                builder.CloseElement();
                return;
            }

            // Toolbar sits in its own grid with a single 12-column item at every breakpoint so it
            // spans the full width.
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
                    item.AddAttribute(9, "ChildContent", (RenderFragment)BuildToolbar);
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudContainer>(72);
            builder.AddAttribute(73, "MaxWidth", MaxWidth.Large);
            builder.AddAttribute(74, "Class", "my-4");
            builder.AddAttribute(75, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudPaper>(76);
                paper.AddAttribute(77, "Elevation", 4);
                paper.AddAttribute(78, "Class", "pa-3");
                paper.AddAttribute(79, "ChildContent", (RenderFragment)BuildForm);
                paper.CloseComponent();
            }));
            builder.CloseComponent();

            // Floating button that appears once the page is scrolled past the 20 pixel offset and
            // returns the view to the top.
            builder.OpenComponent<MudScrollToTop>(169);
            builder.AddAttribute(170, "Class", "mr-8 mb-4");
            builder.AddAttribute(171, "TopOffset", 20);
            builder.AddAttribute(172, "ChildContent", (RenderFragment)(fab =>
            {
                fab.OpenComponent<MudFab>(173);
                fab.AddAttribute(174, "Size", Size.Medium);
                fab.AddAttribute(175, "Variant", Variant.Filled);
                fab.AddAttribute(176, "StartIcon", Icons.Material.Filled.ArrowUpward);
                fab.AddAttribute(177, "Color", Color.Primary);
                fab.CloseComponent();
            }));
            builder.CloseComponent();

            builder.AddMarkupContent(178, "<br>\r\n   <br>\r\n   <br>");
        }

        /// <summary>
        /// Lays out a flex row of back button, mode title, a growing spacer, cancel and save; each
        /// part is wrapped in a zero-elevation MudPaper only to control its flex behaviour.
        /// </summary>
        private void BuildToolbar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(10);
            builder.AddAttribute(11, "Class", "d-flex");
            builder.AddAttribute(12, "Elevation", 0);
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<MudPaper>(14);
                row.AddAttribute(15, "Class", "flex-grow-0 flex-shrink-0 align-self-center mx-0");
                row.AddAttribute(16, "Elevation", 0);
                row.AddAttribute(17, "ChildContent", (RenderFragment)(back =>
                {
                    back.OpenComponent<MudIconButton>(18);
                    // Back arrow and the Odustani button both call IdiNaListu, leaving the page
                    // without saving any edits held in model.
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
                    // Title reads Izmjena for an existing record and Dodavanje for a new one,
                    // based solely on Id.
                    if (Id != Guid.Empty)
                    {
                        title.OpenComponent<MudText>(28);
                        title.AddAttribute(29, "Typo", Typo.h6);
                        title.AddAttribute(30, "ChildContent", (RenderFragment)(text => text.AddContent(31, "Izmjena cjenika")));
                        title.CloseComponent();
                    }
                    else
                    {
                        title.OpenComponent<MudText>(32);
                        title.AddAttribute(33, "Typo", Typo.h6);
                        title.AddAttribute(34, "ChildContent", (RenderFragment)(text => text.AddContent(35, "Dodavanje cjenika")));
                        title.CloseComponent();
                    }
                }));
                row.CloseComponent();

                // Empty paper with flex-grow-1 takes the free space, pushing the cancel and save
                // buttons to the right edge.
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
                row.CloseComponent();

                row.OpenComponent<MudPaper>(57);
                row.AddAttribute(58, "Class", "flex-grow-0 flex-shrink-0 align-self-center");
                row.AddAttribute(59, "Elevation", 0);
                row.AddAttribute(60, "ChildContent", (RenderFragment)(save =>
                {
                    save.OpenComponent<MudTooltip>(61);
                    save.AddAttribute(62, "Text", "Spremi promjene");
                    save.AddAttribute(63, "ChildContent", (RenderFragment)(button =>
                    {
                        button.OpenComponent<MudButton>(64);
                        // This save button sits outside the EditForm, so it cannot trigger the
                        // form's submit; it calls HandleSubmit, which validates the same
                        // EditContext manually.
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
                row.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps the card in an EditForm bound to the shared editContext, so the
        /// DataAnnotationsValidator inside it handles validation requests for the model.
        /// </summary>
        private void BuildForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(80);
            builder.AddAttribute(81, "EditContext", editContext);
            // Valid and invalid submit callbacks fire only on a real form submit, not when the
            // toolbar save button is used.
            builder.AddAttribute(82, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmitAsync));
            builder.AddAttribute(83, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleInValidSubmit));
            // Reset handler swaps in a new or reloaded model and a new EditContext rather than
            // clearing fields in place.
            builder.AddAttribute(84, "onreset", EventCallback.Factory.Create<EventArgs>(this, HandleResetAsync));
            builder.AddAttribute(85, "Class", "pa-0 ma-0");
            // The form's context argument is not used; fields bind to the component's model field
            // directly.
            builder.AddAttribute(86, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                // Registers data-annotation validation on the cascaded EditContext; without it
                // editContext.Validate() would find no rules on CjenikResponse to check.
                form.OpenComponent<DataAnnotationsValidator>(87);
                form.CloseComponent();

                form.OpenComponent<MudCard>(89);
                form.AddAttribute(90, "Elevation", 0);
                form.AddAttribute(91, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<MudCardHeader>(92);
                    card.AddAttribute(93, "CardHeaderContent", (RenderFragment)BuildCardHeader);
                    card.CloseComponent();

                    card.OpenComponent<MudCardContent>(117);
                    card.AddAttribute(118, "ChildContent", (RenderFragment)(content =>
                    {
                        content.OpenComponent<MudGrid>(119);
                        content.AddAttribute(120, "ChildContent", (RenderFragment)BuildFields);
                        content.CloseComponent();
                    }));
                    card.CloseComponent();
                }));
                form.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Header echoes the current name and colour; because field callbacks write into model and
        /// trigger a re-render, the header updates as the user types.
        /// </summary>
        private void BuildCardHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(94);
            builder.AddAttribute(95, "Class", "d-flex ma-0 pa-0");
            builder.AddAttribute(96, "Elevation", 0);
            builder.AddAttribute(97, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenComponent<MudText>(98);
                header.AddAttribute(99, "Typo", Typo.h6);
                header.AddAttribute(100, "ChildContent", (RenderFragment)(naziv =>
                {
                    naziv.OpenComponent<MudTooltip>(101);
                    naziv.AddAttribute(102, "Text", "Naziv");
                    // Shows model.Naziv as plain text, so an empty name renders an empty heading.
                    naziv.AddAttribute(103, "ChildContent", (RenderFragment)(text => text.AddContent(104, model.Naziv)));
                    naziv.CloseComponent();
                }));
                header.CloseComponent();

                header.OpenComponent<MudText>(106);
                header.AddAttribute(107, "Typo", Typo.h6);
                header.AddAttribute(108, "Class", "ml-1");
                header.AddAttribute(109, "ChildContent", (RenderFragment)(boja =>
                {
                    boja.OpenComponent<MudTooltip>(110);
                    boja.AddAttribute(111, "Text", "Boja");
                    boja.AddAttribute(112, "ChildContent", (RenderFragment)(text =>
                    {
                        text.AddContent(113, "(");
                        // Colour text is shown between parentheses, for example (#FF0000) for a
                        // red value, or () when empty.
                        text.AddContent(114, model.Color);
                        text.AddContent(115, ")");
                    }));
                    boja.CloseComponent();
                }));
                header.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out three grid items: name at 8 of 12 columns on medium screens, colour picker at
        /// 4, and description across the full width.
        /// </summary>
        private void BuildFields(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(121);
            builder.AddAttribute(122, "xs", 12);
            builder.AddAttribute(123, "sm", 12);
            builder.AddAttribute(124, "md", 8);
            builder.AddAttribute(125, "ChildContent", (RenderFragment)(field =>
            {
                field.OpenComponent<MudTextField<string>>(126);
                // Immediate makes ValueChanged fire on every keystroke instead of on blur, keeping
                // model and the header in step with the input.
                field.AddAttribute(127, "Immediate", true);
                field.AddAttribute(128, "spellcheck", "false");
                field.AddAttribute(129, "Required", true);
                // The For expression links the field to model.Naziv so validation messages for
                // that property appear under this field.
                field.AddAttribute(130, "For", (Expression<Func<string>>)(() => model.Naziv));
                field.AddAttribute(131, "Label", "Naziv");
                field.AddAttribute(132, "Variant", Variant.Outlined);
                field.AddAttribute(133, "Margin", Margin.Dense);
                field.AddAttribute(134, "Placeholder", "Naziv");
                field.AddAttribute(135, "Value", model.Naziv);
                // Value plus ValueChanged form the two-way binding; the lambda writes the new text
                // into model and the callback re-renders the page.
                field.AddAttribute(136, "ValueChanged", EventCallback.Factory.Create<string>(this, new Action<string>(value => model.Naziv = value)));
                field.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(138);
            builder.AddAttribute(139, "xs", 12);
            builder.AddAttribute(140, "sm", 12);
            builder.AddAttribute(141, "md", 4);
            builder.AddAttribute(142, "ChildContent", (RenderFragment)(picker =>
            {
                picker.OpenComponent<MudColorPicker>(143);
                picker.AddAttribute(144, "Label", "Boja");
                picker.AddAttribute(145, "ColorPickerView", ColorPickerView.Grid);
                // Inline style applies the selected colour string as the CSS text colour, so the
                // picker text is drawn in the chosen colour.
                picker.AddAttribute(146, "Style", "color: " + model.Color + ";");
                picker.AddAttribute(147, "Placeholder", "Izaberite boju");
                picker.AddAttribute(148, "Variant", Variant.Outlined);
                picker.AddAttribute(149, "Margin", Margin.Dense);
                // The picker is bound through its Text property as a string, so model.Color holds
                // the colour in the picker's text form.
                picker.AddAttribute(150, "Text", model.Color);
                picker.AddAttribute(151, "TextChanged", EventCallback.Factory.Create<string>(this, new Action<string>(value => model.Color = value)));
                picker.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(153);
            builder.AddAttribute(154, "xs", 12);
            builder.AddAttribute(155, "sm", 12);
            builder.AddAttribute(156, "md", 12);
            builder.AddAttribute(157, "ChildContent", (RenderFragment)(field =>
            {
                field.OpenComponent<MudTextField<string>>(158);
                field.AddAttribute(159, "Lines", 5);
                field.AddAttribute(160, "Immediate", true);
                field.AddAttribute(161, "spellcheck", "false");
                field.AddAttribute(162, "For", (Expression<Func<string>>)(() => model.Opis));
                field.AddAttribute(163, "Label", "Opis");
                field.AddAttribute(164, "Variant", Variant.Outlined);
                field.AddAttribute(165, "Margin", Margin.Dense);
                field.AddAttribute(166, "Placeholder", "Opis");
                field.AddAttribute(167, "Value", model.Opis);
                field.AddAttribute(168, "ValueChanged", EventCallback.Factory.Create<string>(this, new Action<string>(value => model.Opis = value)));
                field.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs on first load and again whenever route parameters change, so navigating between ids
        /// on this page reloads the model.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            // Id is only assigned when id is present; a later parameter set without id leaves the
            // previous Id in place.
            if (id.HasValue)
            {
                this.Id = id.Value;
            }

            await SetModelAsync();
        }

        /// <summary>
        /// Loads the record for edit mode or creates a blank one for add mode, and always creates
        /// the matching EditContext; any exception is caught and its message stored instead of
        /// propagating.
        /// </summary>
        private async Task SetModelAsync()
        {
            try
            {
                if (Id != Guid.Empty)
                {
                    // If this call throws, model and editContext keep their previous values; on
                    // first load model stays null and the error paragraph is rendered.
                    model = await CjenikStore.GetDetailById(Id);
                    editContext = new EditContext(model);
                }
                else
                {
                    // Text properties start as empty strings rather than null, so bindings, header
                    // text and the colour style concatenation receive a string.
                    model = new CjenikResponse
                    {
                        Naziv = "",
                        Opis = "",
                        Color="",
                        IsDefault=false
                    };
                    editContext = new EditContext(model);
                    await Task.FromResult<Task>(null);
                }
            }
            catch (Exception ex)
            {
                porukaGreske = ex.Message;
            }
        }

        /// <summary>
        /// Sends model to the store's edit method when Id is set, otherwise to its create method; a
        /// non-null result navigates to the list, while a null result leaves the user on the page
        /// with their edits.
        /// </summary>
        private async Task HandleValidSubmitAsync()
        {
            PreracunajVrijednost();

            CjenikResponse response = new CjenikResponse();

            try
            {
                if (Id != Guid.Empty)
                {
                    //ovo je slucaj ako je editovano
                    if (await CjenikStore.EditDetailAsync(model) != null)
                        IdiNaListu();

                }
                else
                {
                    //ovo je slucaj ako je kreirano
                    if (await CjenikStore.CreateDetailAsync(model) != null)
                        IdiNaListu();

                }
            }
            catch (Exception ex)
            {
                // The message is stored but, since model is not null here, the render path does
                // not display it.
                porukaGreske = ex.Message;
            }
        }

        /// <summary>
        /// Entry point for the toolbar save button; Validate returns true only when no validation
        /// messages exist, so invalid data never reaches the store from this path.
        /// </summary>
        private async Task HandleSubmit()
        {
            if (editContext.Validate())
                await HandleValidSubmitAsync();
        }

        private void HandleInValidSubmit()
        {
        }

        /// <summary>
        /// Edit mode reloads the record from the store, discarding local changes; add mode starts
        /// over with a new record.
        /// </summary>
        private async Task HandleResetAsync()
        {
            if (Id != Guid.Empty)
            {
                await SetModelAsync();
            }
            else
            {
                // This new record uses CjenikResponse's default property values, not the empty
                // strings assigned in SetModelAsync.
                model = new CjenikResponse();
                editContext = new EditContext(model);
                await Task.FromResult<Task>(null);
            }
        }

        /// <summary>
        /// Navigates to the relative cjenici route, the list page, without saving anything.
        /// </summary>
        private void IdiNaListu()
        {
            AppNavigation.NavigateTo("cjenici");
        }

        /// <summary>
        /// Rounds to two decimals with midpoint values away from zero, then formats with exactly
        /// two decimal places: 2.345 becomes 2.35, -2.345 becomes -2.35, and 7 becomes 7.00.
        /// </summary>
        public string FormatTo2Dp(decimal myNumber)
        {
            myNumber = Math.Round(myNumber, 2, MidpointRounding.AwayFromZero);
            // No format provider is passed, so the decimal separator follows the current culture,
            // for example 2,35 under a comma-decimal culture.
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

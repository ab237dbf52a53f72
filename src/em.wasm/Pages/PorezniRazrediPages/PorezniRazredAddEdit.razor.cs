/*
 * Provides a single page that either creates a new record or edits an existing one, holding three
 * editable text values (Naziv, Color, Opis), and builds its whole UI in code through
 * RenderTreeBuilder rather than markup. When parameters are set, the optional route Guid chooses
 * the mode: a non-empty Id loads the record from IPorezniRazredStore, while an empty Id starts
 * from a blank model, and each load pairs a new EditContext with the model. Rendering waits until
 * a model exists, then shows a toolbar, the form and a scroll-to-top button. Saving validates
 * through the shared EditContext, calls the store's edit or create method by mode, and navigates
 * back to the list when the store returns a non-null result.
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
using System.Threading.Tasks;

namespace em.wasm.Pages.PorezniRazrediPages
{
    /// <summary>
    /// The first route opens the page in add mode; the other two carry a Guid, which puts the page
    /// in edit mode for that record.
    /// </summary>
    [Authorize]
    [Route("/poreznirazrediaddedit")]
    [Route("/poreznirazrediaddedit/{id:guid}")]
    [Route("/poreznirazredi/{id:guid}")]
    public class PorezniRazredAddEdit : ComponentBase
    {
        [Inject] AppNavigation AppNavigation { get; set; }
        [Inject] private IPorezniRazredStore PorezniRazredStore { get; set; }
        [Inject] private IJSRuntime JSRuntime { get; set; }

        /// <summary>
        /// Raw route value; it stays null on the add route and is copied into Id in
        /// OnParametersSetAsync.
        /// </summary>
        [Parameter]
        public Guid? id { get; set; }
        /// <summary>
        /// Working key that decides the mode everywhere (title, load, save, reset): Guid.Empty
        /// means add, any other value means edit.
        /// </summary>
        public Guid Id { get; set; } = Guid.Empty;
        PorezniRazredResponse model { get; set; }

        /// <summary>
        /// Stays null while nothing has failed; when a load fails it holds the exception message,
        /// which the page shows in place of the loading text.
        /// </summary>
        private string porukaGreske;

        #region Rendering

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The model is null both before the first load finishes and after a failed load, so
            // this one check covers both the loading text and the error text; nothing below runs
            // without a model.
            if (model == null)
            {
                builder.OpenElement(0, "p");
                builder.AddContent(1, porukaGreske == null ? "Učitavam..." : "Žao nam je! Došlo je do greške : " + porukaGreske);
                builder.CloseElement();
                return;
            }

            // The toolbar sits in its own container outside the EditForm, so its Save button
            // cannot submit the form natively and goes through HandleSubmit instead.
            builder.OpenComponent<MudContainer>(1);
            builder.AddAttribute(2, "Class", "mt-3");
            builder.AddAttribute(3, "ChildContent", new RenderFragment(RenderToolbar));
            builder.CloseComponent();

            builder.OpenComponent<MudContainer>(4);
            builder.AddAttribute(5, "MaxWidth", MaxWidth.Large);
            builder.AddAttribute(6, "Class", "my-4");
            builder.AddAttribute(7, "ChildContent", new RenderFragment(container =>
            {
                container.OpenComponent<MudPaper>(8);
                container.AddAttribute(9, "Elevation", 4);
                container.AddAttribute(10, "Class", "pa-3");
                container.AddAttribute(11, "ChildContent", new RenderFragment(paper =>
                {
                    paper.OpenComponent<EditForm>(12);
                    // Passing an EditContext instead of Model lets the page swap in a fresh
                    // context whenever the model is replaced, which drops earlier validation
                    // messages.
                    paper.AddAttribute(13, "EditContext", editContext);
                    paper.AddAttribute(14, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmitAsync));
                    paper.AddAttribute(15, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleInValidSubmit));
                    // EditForm forwards unmatched attributes to the form element, so a native
                    // reset event on the form runs HandleResetAsync.
                    paper.AddAttribute(16, "onreset", EventCallback.Factory.Create<EventArgs>(this, HandleResetAsync));
                    paper.AddAttribute(17, "Class", "pa-0 ma-0");
                    // The EditContext argument is ignored; the fields bind straight to model,
                    // which belongs to the same context.
                    paper.AddAttribute(18, "ChildContent", new RenderFragment<EditContext>(context => RenderFormContent));
                    paper.CloseComponent();
                }));
                container.CloseComponent();
            }));
            builder.CloseComponent();

            // With TopOffset 20, the button appears only after the page has been scrolled more
            // than 20 pixels down.
            builder.OpenComponent<MudScrollToTop>(19);
            builder.AddAttribute(20, "Class", "mr-8 mb-4");
            builder.AddAttribute(21, "TopOffset", 20);
            builder.AddAttribute(22, "ChildContent", new RenderFragment(scroll =>
            {
                scroll.OpenComponent<MudFab>(23);
                scroll.AddAttribute(24, "Size", Size.Medium);
                scroll.AddAttribute(25, "Variant", Variant.Filled);
                scroll.AddAttribute(26, "StartIcon", Icons.Material.Filled.ArrowUpward);
                scroll.AddAttribute(27, "Color", Color.Primary);
                scroll.CloseComponent();
            }));
            builder.CloseComponent();

            builder.AddMarkupContent(28, "<br>\r\n   <br>\r\n   <br>");
        }

        private void RenderToolbar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddAttribute(1, "ChildContent", new RenderFragment(grid =>
            {
                grid.OpenComponent<MudItem>(2);
                grid.AddAttribute(3, "xs", 12);
                grid.AddAttribute(4, "sm", 12);
                grid.AddAttribute(5, "md", 12);
                grid.AddAttribute(6, "ChildContent", new RenderFragment(item =>
                {
                    item.OpenComponent<MudPaper>(7);
                    item.AddAttribute(8, "Class", "d-flex");
                    item.AddAttribute(9, "Elevation", 0);
                    item.AddAttribute(10, "ChildContent", new RenderFragment(RenderToolbarContent));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderToolbarContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddAttribute(1, "Class", "flex-grow-0 flex-shrink-0 align-self-center mx-0");
            builder.AddAttribute(2, "Elevation", 0);
            builder.AddAttribute(3, "ChildContent", new RenderFragment(paper =>
            {
                paper.OpenComponent<MudIconButton>(4);
                // The back arrow and the Odustani button both call IdiNaListu, so leaving the page
                // discards unsaved edits without a prompt.
                paper.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, IdiNaListu));
                paper.AddAttribute(6, "Icon", Icons.Material.Outlined.ArrowBack);
                paper.AddAttribute(7, "Size", Size.Medium);
                paper.AddAttribute(8, "Color", Color.Primary);
                paper.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudPaper>(9);
            builder.AddAttribute(10, "Class", "flex-grow-0 flex-shrink-0 align-self-center mx-0 ml-1");
            builder.AddAttribute(11, "Elevation", 0);
            builder.AddAttribute(12, "ChildContent", new RenderFragment(paper =>
            {
                // The heading follows Id rather than the route value, so it matches the mode the
                // load and save logic actually use.
                if (Id != Guid.Empty)
                {
                    paper.OpenComponent<MudText>(13);
                    paper.AddAttribute(14, "Typo", Typo.h6);
                    paper.AddAttribute(15, "ChildContent", new RenderFragment(text => text.AddContent(16, "Izmjena poreznog razreda")));
                    paper.CloseComponent();
                }
                else
                {
                    paper.OpenComponent<MudText>(17);
                    paper.AddAttribute(18, "Typo", Typo.h6);
                    paper.AddAttribute(19, "ChildContent", new RenderFragment(text => text.AddContent(20, "Dodavanje poreznog razreda")));
                    paper.CloseComponent();
                }
            }));
            builder.CloseComponent();

            // This empty paper has flex-grow-1, so it takes up the free space and pushes the
            // Odustani and Spremi buttons to the right edge.
            builder.OpenComponent<MudPaper>(21);
            builder.AddAttribute(22, "Class", "flex-grow-1 flex-shrink-0 pa-2 mx-1");
            builder.AddAttribute(23, "Elevation", 0);
            builder.CloseComponent();

            builder.OpenComponent<MudPaper>(24);
            builder.AddAttribute(25, "Class", "flex-grow-0 flex-shrink-0 mx-1 align-self-center");
            builder.AddAttribute(26, "Elevation", 0);
            builder.AddAttribute(27, "ChildContent", new RenderFragment(paper =>
            {
                paper.OpenComponent<MudTooltip>(28);
                paper.AddAttribute(29, "Text", "Odustani od spremanja");
                paper.AddAttribute(30, "ChildContent", new RenderFragment(tooltip =>
                {
                    tooltip.OpenComponent<MudButton>(31);
                    tooltip.AddAttribute(32, "StartIcon", Icons.Material.Outlined.Cancel);
                    tooltip.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, IdiNaListu));
                    tooltip.AddAttribute(34, "Variant", Variant.Outlined);
                    tooltip.AddAttribute(35, "Color", Color.Primary);
                    tooltip.AddAttribute(36, "Class", "mx-1");
                    tooltip.AddAttribute(37, "ChildContent", new RenderFragment(button => button.AddMarkupContent(38, "Odustani\r\n                     ")));
                    tooltip.CloseComponent();
                }));
                paper.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudPaper>(39);
            builder.AddAttribute(40, "Class", "flex-grow-0 flex-shrink-0 align-self-center");
            builder.AddAttribute(41, "Elevation", 0);
            builder.AddAttribute(42, "ChildContent", new RenderFragment(paper =>
            {
                paper.OpenComponent<MudTooltip>(43);
                paper.AddAttribute(44, "Text", "Spremi promjene");
                paper.AddAttribute(45, "ChildContent", new RenderFragment(tooltip =>
                {
                    tooltip.OpenComponent<MudButton>(46);
                    // Clicking runs HandleSubmit, which validates the shared editContext before
                    // saving, giving the same result as a valid form submit.
                    tooltip.AddAttribute(47, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleSubmit));
                    tooltip.AddAttribute(48, "StartIcon", Icons.Material.Outlined.Save);
                    tooltip.AddAttribute(49, "Variant", Variant.Filled);
                    tooltip.AddAttribute(50, "Color", Color.Error);
                    tooltip.AddAttribute(51, "Class", "ml-1");
                    tooltip.AddAttribute(52, "ChildContent", new RenderFragment(button => button.AddMarkupContent(53, "Spremi\r\n                        ")));
                    tooltip.CloseComponent();
                }));
                paper.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderFormContent(RenderTreeBuilder builder)
        {
            // Registers data-annotation validation on the cascaded EditContext, so
            // editContext.Validate() in HandleSubmit checks the attributes on the model.
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            builder.OpenComponent<MudCard>(1);
            builder.AddAttribute(2, "Elevation", 0);
            builder.AddAttribute(3, "ChildContent", new RenderFragment(card =>
            {
                card.OpenComponent<MudCardHeader>(4);
                card.AddAttribute(5, "CardHeaderContent", new RenderFragment(header => { }));
                card.CloseComponent();

                card.OpenComponent<MudCardContent>(6);
                card.AddAttribute(7, "ChildContent", new RenderFragment(content =>
                {
                    content.OpenComponent<MudGrid>(8);
                    content.AddAttribute(9, "ChildContent", new RenderFragment(RenderFormFields));
                    content.CloseComponent();
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderFormFields(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "xs", 12);
            builder.AddAttribute(2, "sm", 12);
            builder.AddAttribute(3, "md", 8);
            builder.AddAttribute(4, "ChildContent", new RenderFragment(item =>
            {
                item.OpenComponent<MudTextField<string>>(5);
                item.AddAttribute(6, "Immediate", true);
                item.AddAttribute(7, "autocomplete", "false");
                item.AddAttribute(8, "Required", true);
                // The For expression ties the field to model.Naziv in the EditContext, so
                // validation messages for that property appear under this field.
                item.AddAttribute(9, "For", (Expression<Func<string>>)(() => model.Naziv));
                item.AddAttribute(10, "Label", "Naziv");
                item.AddAttribute(11, "Variant", Variant.Outlined);
                item.AddAttribute(12, "Margin", Margin.Dense);
                item.AddAttribute(13, "Placeholder", "Naziv");
                item.AddAttribute(14, "Value", model.Naziv);
                // With Immediate set, this callback writes into the model on every keystroke, so
                // the model already holds the latest text when Save is clicked.
                item.AddAttribute(15, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { model.Naziv = value; }));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(16);
            builder.AddAttribute(17, "xs", 12);
            builder.AddAttribute(18, "sm", 12);
            builder.AddAttribute(19, "md", 4);
            builder.AddAttribute(20, "ChildContent", new RenderFragment(item =>
            {
                item.OpenComponent<MudColorPicker>(21);
                item.AddAttribute(22, "Label", "Boja");
                item.AddAttribute(23, "ColorPickerView", ColorPickerView.Grid);
                // The picker's text takes its color from the stored value; with an empty Color the
                // style becomes "color: ;", and the browser ignores that declaration.
                item.AddAttribute(24, "Style", "color: " + model.Color + ";");
                item.AddAttribute(25, "Placeholder", "Izaberite boju");
                item.AddAttribute(26, "Variant", Variant.Outlined);
                item.AddAttribute(27, "Margin", Margin.Dense);
                item.AddAttribute(28, "Text", model.Color);
                // Only the picker's text is bound, so model.Color holds whatever string the picker
                // reports, not a parsed color value.
                item.AddAttribute(29, "TextChanged", EventCallback.Factory.Create<string>(this, value => { model.Color = value; }));
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(30);
            builder.AddAttribute(31, "xs", 12);
            builder.AddAttribute(32, "sm", 12);
            builder.AddAttribute(33, "md", 12);
            builder.AddAttribute(34, "ChildContent", new RenderFragment(item =>
            {
                item.OpenComponent<MudTextField<string>>(35);
                item.AddAttribute(36, "Immediate", true);
                item.AddAttribute(37, "Lines", 5);
                item.AddAttribute(38, "autocomplete", "false");
                item.AddAttribute(39, "For", (Expression<Func<string>>)(() => model.Opis));
                item.AddAttribute(40, "Label", "Opis");
                item.AddAttribute(41, "Variant", Variant.Outlined);
                item.AddAttribute(42, "Margin", Margin.Dense);
                item.AddAttribute(43, "Placeholder", "Opis");
                item.AddAttribute(44, "Value", model.Opis);
                item.AddAttribute(45, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { model.Opis = value; }));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        #endregion

        #region Setup 

        /// <summary>
        /// Runs on the first render and again whenever route parameters change, so each run reloads
        /// the model from the current Id.
        /// </summary>
        protected override async Task OnParametersSetAsync() 
        {
            await base.OnParametersSetAsync();

            // A null id leaves Id unchanged; on a fresh component that value is Guid.Empty, which
            // selects add mode.
            if (id != null)
            {
                Id = (Guid)id;
            }

            await SetModelAsync();
        }

        /// <summary>
        /// Replaced every time model is replaced, so it always refers to the model being rendered;
        /// HandleSubmit depends on this.
        /// </summary>
        EditContext editContext;
       
        /// <summary>
        /// Sets model and editContext together. Any exception is stored in porukaGreske instead of
        /// escaping, so the page shows the message rather than failing the render cycle.
        /// </summary>
        private async Task SetModelAsync() 
        {
            try
            {
                if (Id != Guid.Empty)
                {
                    // If the store returns null, the EditContext constructor throws
                    // ArgumentNullException, which the catch below records. Model then stays null,
                    // so the page shows the error text.
                    model = await PorezniRazredStore.GetDetailById(Id);
                    editContext = new EditContext(model);
                }
                else
                {
                    // A new record starts with empty strings rather than nulls, so the fields and
                    // the color style have a value to render.
                    model = new PorezniRazredResponse() { Naziv = "", Opis = "", Color = "" };
                    editContext = new EditContext(model);
            
                    await Task.FromResult<Task>(null);
                }
            }
            catch (Exception ex)
            {
                porukaGreske = ex.Message;
            }
        }

        #endregion
        #region Action handlers

        /// <summary>
        /// PreracunajVrijednost runs before the store call, so anything it changes on the model is
        /// saved. The store's edit or create method is chosen by Id. A null result keeps the user
        /// on the page with the entered values; a non-null result returns to the list.
        /// </summary>
        private async Task HandleValidSubmitAsync()
        {
            PreracunajVrijednost();

            try
            {
                if (Id != Guid.Empty)
                {
                    if (await PorezniRazredStore.EditDetailAsync(model) != null)
                    {
                        IdiNaListu();
                    }
                }
                else
                {
                    if (await PorezniRazredStore.CreateDetailAsync(model) != null)
                    {
                        IdiNaListu();
                    }
                }
            }
            catch (Exception ex)
            {
                // The model stays non-null here, so the render check above does not switch to the
                // error paragraph, and the form remains on screen.
                porukaGreske = ex.Message;
            }
        }

        private async Task HandleSubmit() 
        { 
            // Validate() runs every validator registered on the context and returns true only when
            // no validation messages remain.
            if (editContext.Validate()) 
            {
                await HandleValidSubmitAsync();
            }
        }

        private void HandleInValidSubmit()
        {

        }

        /// <summary>
        /// In edit mode this reloads the stored record, discarding local edits. In add mode it
        /// builds a new model whose properties keep their type defaults instead of the empty
        /// strings SetModelAsync uses.
        /// </summary>
        private async Task HandleResetAsync()
        {
            if (Id != Guid.Empty)
            {
                await SetModelAsync();
            }
            else
            {
                model = new PorezniRazredResponse();
                // A new EditContext is needed because the old one still points at the replaced
                // model instance.
                editContext = new EditContext(model);

                await Task.FromResult<Task>(null);
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Shared exit used by the back arrow, the Odustani button and both successful save paths.
        /// </summary>
        private void IdiNaListu() 
        {
            AppNavigation.NavigateTo("poreznirazredi");
        }

        public string FormatTo2Dp(decimal myNumber)
        {
            // Rounds before formatting so midpoints go away from zero. For example, 2.345 becomes
            // 2.35 and -2.345 becomes -2.35; the "0.00" format then always gives two decimals, so
            // 3 becomes "3.00".
            myNumber = Math.Round(myNumber, 2, MidpointRounding.AwayFromZero);
            return string.Format("{0:0.00}", myNumber);
        }

        private void PreracunajVrijednost() 
        {
            
        }

        private void PreracunajCijenu()
        {
            
        }
        #endregion
    }
}

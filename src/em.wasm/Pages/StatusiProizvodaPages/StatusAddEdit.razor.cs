/*
 * Page component that adds or edits one status record with a single Naziv field, building its
 * whole UI by hand in BuildRenderTree with MudBlazor components. On every parameter set,
 * OnParametersSetAsync copies the route id into Id and calls SetModelAsync, which either loads the
 * record from IStatusProizvodaStore or creates a blank one, and pairs it with a fresh EditContext.
 * Until model is set, the render shows only a loading or error paragraph, so the form never
 * renders against a null model. Saving goes through HandleSubmit or the form's OnValidSubmit into
 * HandleValidSubmitAsync, which picks edit or create by Id and returns to the list on success.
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

namespace em.wasm.Pages.StatusiProizvodaPages;

/// <summary>
/// Three routes reach this page: the one without an id segment opens add mode, and the two with a
/// guid-constrained segment open edit mode for that record.
/// </summary>
[Authorize]
[Route("/statusiproizvodaaddedit")]
[Route("/statusiproizvodaaddedit/{id:guid}")]
[Route("/statusiproizvoda/{id:guid}")]
public class StatusAddEdit : ComponentBase
{
    #region Parametri
    /// <summary>
    /// Working key for the page: Guid.Empty means add mode and any other value means edit mode. It
    /// is not a parameter and is filled from id in OnParametersSetAsync.
    /// </summary>
    public Guid Id { get; set; } = Guid.Empty;
    /// <summary>
    /// Bound from the {id:guid} route segment, so it is null on the add route and a valid Guid
    /// otherwise.
    /// </summary>
    [Parameter] public Guid? id { get; set; } = null;
    #endregion

    #region Services
    [Inject] private AppNavigation AppNavigation { get; set; } = null!;
    [Inject] private IStatusProizvodaStore StatusProizvodaStore { get; set; } = null!;
    [Inject] private IJSRuntime JSRuntime { get; set; } = null!;
    #endregion

    #region Globalne varijable
    /// <summary>
    /// Null while loading or after a failed load; every other render path dereferences it with the
    /// null-forgiving operator and relies on the guard at the top of BuildRenderTree.
    /// </summary>
    private StatusProizvodaResponse? model { get; set; }
    private string? porukaGreske;
    private EditContext? editContext;
    #endregion

    #region Prikaz
    /// <summary>
    /// Sequence numbers passed to the builder identify each source position for Blazor's diffing,
    /// so they must stay unique and stable across renders; the loading branch uses 136 and 137 so
    /// it never collides with the full page's numbers.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A null model with no message means loading is still in progress, and a null model with
        // porukaGreske set means SetModelAsync caught an exception.
        if (model == null)
        {
            builder.OpenElement(136, "p");
            builder.AddContent(137, porukaGreske == null ? "Učitavam..." : "Žao nam je! Došlo je do greške : " + porukaGreske);
            builder.CloseElement();
            return;
        }

        builder.OpenComponent<MudContainer>(0);
        builder.AddAttribute(1, "Class", "mt-3");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)RenderZaglavlje);
        builder.CloseComponent();

        builder.OpenComponent<MudContainer>(72);
        builder.AddAttribute(73, "MaxWidth", MaxWidth.Large);
        builder.AddAttribute(74, "Class", "my-4");
        builder.AddAttribute(75, "ChildContent", (RenderFragment)RenderFormu);
        builder.CloseComponent();

        builder.OpenComponent<MudScrollToTop>(126);
        builder.AddAttribute(127, "Class", "mr-8 mb-4");
        builder.AddAttribute(128, "TopOffset", 20);
        // Floating button that MudScrollToTop shows once the page is scrolled past the TopOffset
        // of 20 and uses to jump back to the top.
        builder.AddAttribute(129, "ChildContent", (RenderFragment)(scroll =>
        {
            scroll.OpenComponent<MudFab>(130);
            scroll.AddAttribute(131, "Size", Size.Medium);
            scroll.AddAttribute(132, "Variant", Variant.Filled);
            scroll.AddAttribute(133, "StartIcon", Icons.Material.Filled.ArrowUpward);
            scroll.AddAttribute(134, "Color", Color.Primary);
            scroll.CloseComponent();
        }));
        builder.CloseComponent();

        builder.AddMarkupContent(135, "<br>\r\n   <br>\r\n   <br>");
    }

    /// <summary>
    /// Header row: a full-width grid item (12 columns at xs, sm and md) whose flex paper holds the
    /// action bar built by RenderTrakuAkcija.
    /// </summary>
    private void RenderZaglavlje(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(3);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(grid =>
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
                item.AddAttribute(13, "ChildContent", (RenderFragment)RenderTrakuAkcija);
                item.CloseComponent();
            }));
            grid.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Action bar laid out left to right: back arrow, page title, a growing spacer paper, the
    /// cancel button and the save button.
    /// </summary>
    private void RenderTrakuAkcija(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(14);
        builder.AddAttribute(15, "Class", "flex-grow-0 flex-shrink-0 align-self-center mx-0");
        builder.AddAttribute(16, "Elevation", 0);
        builder.AddAttribute(17, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudIconButton>(18);
            // The back arrow and the Odustani button both call IdiNaListu, leaving without saving;
            // edits held in model are simply dropped.
            paper.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, IdiNaListu));
            paper.AddAttribute(20, "Icon", Icons.Material.Outlined.ArrowBack);
            paper.AddAttribute(21, "Size", Size.Medium);
            paper.AddAttribute(22, "Color", Color.Primary);
            paper.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(23, "\r\n\r\n               ");

        builder.OpenComponent<MudPaper>(24);
        builder.AddAttribute(25, "Class", "flex-grow-0 flex-shrink-0 align-self-center mx-0 ml-1");
        builder.AddAttribute(26, "Elevation", 0);
        builder.AddAttribute(27, "ChildContent", (RenderFragment)(paper =>
        {
            // Title follows the mode: a non-empty Id shows "Izmjena statusa", otherwise "Dodavanje
            // statusa".
            if (Id != Guid.Empty)
            {
                paper.OpenComponent<MudText>(28);
                paper.AddAttribute(29, "Typo", Typo.h6);
                paper.AddAttribute(30, "ChildContent", (RenderFragment)(text => text.AddContent(31, "Izmjena statusa")));
                paper.CloseComponent();
                return;
            }
            paper.OpenComponent<MudText>(32);
            paper.AddAttribute(33, "Typo", Typo.h6);
            paper.AddAttribute(34, "ChildContent", (RenderFragment)(text => text.AddContent(35, "Dodavanje statusa")));
            paper.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(36, "\r\n\r\n               ");

        // Empty paper with flex-grow-1 that takes the free width and pushes the two buttons to the
        // right edge.
        builder.OpenComponent<MudPaper>(37);
        builder.AddAttribute(38, "Class", "flex-grow-1 flex-shrink-0 pa-2 mx-1");
        builder.AddAttribute(39, "Elevation", 0);
        builder.CloseComponent();
        builder.AddMarkupContent(40, "\r\n\r\n               ");

        builder.OpenComponent<MudPaper>(41);
        builder.AddAttribute(42, "Class", "flex-grow-0 flex-shrink-0 mx-1 align-self-center");
        builder.AddAttribute(43, "Elevation", 0);
        builder.AddAttribute(44, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudTooltip>(45);
            paper.AddAttribute(46, "Text", "Odustani od spremanja");
            paper.AddAttribute(47, "ChildContent", (RenderFragment)(tooltip =>
            {
                tooltip.OpenComponent<MudButton>(48);
                tooltip.AddAttribute(49, "StartIcon", Icons.Material.Outlined.Cancel);
                tooltip.AddAttribute(50, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, IdiNaListu));
                tooltip.AddAttribute(51, "Variant", Variant.Outlined);
                tooltip.AddAttribute(52, "Color", Color.Primary);
                tooltip.AddAttribute(53, "Class", "mx-1");
                tooltip.AddAttribute(54, "ChildContent", (RenderFragment)(button => button.AddMarkupContent(55, "Odustani\r\n                     ")));
                tooltip.CloseComponent();
            }));
            paper.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(56, "\r\n\r\n               ");

        builder.OpenComponent<MudPaper>(57);
        builder.AddAttribute(58, "Class", "flex-grow-0 flex-shrink-0 align-self-center");
        builder.AddAttribute(59, "Elevation", 0);
        builder.AddAttribute(60, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudTooltip>(61);
            paper.AddAttribute(62, "Text", "Spremi promjene");
            paper.AddAttribute(63, "ChildContent", (RenderFragment)(tooltip =>
            {
                tooltip.OpenComponent<MudButton>(64);
                // The save button sits in the header, outside the EditForm, so it cannot submit
                // the form itself; HandleSubmit validates editContext manually instead.
                tooltip.AddAttribute(65, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleSubmit));
                tooltip.AddAttribute(66, "StartIcon", Icons.Material.Outlined.Save);
                tooltip.AddAttribute(67, "Variant", Variant.Filled);
                tooltip.AddAttribute(68, "Color", Color.Error);
                tooltip.AddAttribute(69, "Class", "ml-1");
                tooltip.AddAttribute(70, "ChildContent", (RenderFragment)(button => button.AddMarkupContent(71, "Spremi\r\n                        ")));
                tooltip.CloseComponent();
            }));
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps the fields in an EditForm bound to the shared editContext rather than to a Model, so
    /// replacing editContext in SetModelAsync or HandleResetAsync gives the form a fresh validation
    /// state.
    /// </summary>
    private void RenderFormu(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(76);
        builder.AddAttribute(77, "Elevation", 4);
        builder.AddAttribute(78, "Class", "pa-3");
        builder.AddAttribute(79, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<EditForm>(80);
            paper.AddAttribute(81, "EditContext", editContext);
            paper.AddAttribute(82, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmitAsync));
            paper.AddAttribute(83, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleInValidSubmit));
            paper.AddAttribute(84, "onreset", EventCallback.Factory.Create<EventArgs>(this, HandleResetAsync));
            paper.AddAttribute(85, "Class", "pa-0 ma-0");
            // The EditContext argument of the child fragment is ignored; the fields bind to model
            // directly, which is the same object editContext wraps.
            paper.AddAttribute(86, "ChildContent", (RenderFragment<EditContext>)(context => RenderPolja));
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// DataAnnotationsValidator attaches to the form's EditContext, so both form submission and
    /// editContext.Validate() in HandleSubmit check the model's data annotations.
    /// </summary>
    private void RenderPolja(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DataAnnotationsValidator>(87);
        builder.CloseComponent();
        builder.AddMarkupContent(88, "\r\n\r\n            ");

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
                        text.AddAttribute(102, "Text", "Naziv");
                        // Card title shows the current Naziv; since the text field is Immediate
                        // and ValueChanged writes straight into model, the title updates while the
                        // user types.
                        text.AddAttribute(103, "ChildContent", (RenderFragment)(tooltip => tooltip.AddContent(104, model!.Naziv)));
                        text.CloseComponent();
                    }));
                    paper.CloseComponent();
                }));
                header.CloseComponent();
            }));
            card.CloseComponent();
            card.AddMarkupContent(105, "\r\n\r\n               ");

            card.OpenComponent<MudCardContent>(106);
            card.AddAttribute(107, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudGrid>(108);
                content.AddAttribute(109, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<MudItem>(110);
                    grid.AddAttribute(111, "xs", 12);
                    grid.AddAttribute(112, "sm", 12);
                    grid.AddAttribute(113, "md", 6);
                    grid.AddAttribute(114, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudTextField<string>>(115);
                        item.AddAttribute(116, "Immediate", true);
                        item.AddAttribute(117, "autocomplete", "false");
                        item.AddAttribute(118, "Required", true);
                        // For ties the field to model.Naziv in the EditContext, so validation
                        // messages for that property appear under this input.
                        item.AddAttribute(119, "For", (Expression<Func<string>>)(() => model!.Naziv));
                        item.AddAttribute(120, "Label", "Naziv");
                        item.AddAttribute(121, "Variant", Variant.Outlined);
                        item.AddAttribute(122, "Margin", Margin.Dense);
                        item.AddAttribute(123, "Placeholder", "Naziv");
                        item.AddAttribute(124, "Value", model!.Naziv);
                        // Manual two-way binding: the callback is created with this as receiver,
                        // so after assigning the new value the component re-renders and Value and
                        // the card title show it.
                        item.AddAttribute(125, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => { model!.Naziv = value; }));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                }));
                content.CloseComponent();
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
    }
    #endregion

    #region Get Parameters
    /// <summary>
    /// Runs on first load and again on any later parameter change. When id is null, Id keeps its
    /// current value, which on a fresh page is Guid.Empty and means add mode.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        if (id != null)
            Id = id.Value;

        await SetModelAsync();
    }
    #endregion

    #region Metode dohvata podataka iz API-ja
    /// <summary>
    /// Any exception, including one from the store call, is caught and its message kept in
    /// porukaGreske while model stays null, so the render shows the error paragraph instead of the
    /// form.
    /// </summary>
    private async Task SetModelAsync()
    {
        try
        {
            if (Id != Guid.Empty)
            {
                // In edit mode a null result from GetDetailById makes the EditContext constructor
                // throw ArgumentNullException, which lands in the catch below with model left
                // null.
                model = await StatusProizvodaStore.GetDetailById(Id);
                editContext = new EditContext(model!);

                return;
            }
            // Add mode starts from a new record with Naziv set to an empty string, so the bound
            // text field starts empty.
            model = new()
            {
                Naziv = "",
            };
            editContext = new EditContext(model);
            await Task.FromResult<Task>(null!);
        }
        catch (Exception ex)
        {
            porukaGreske = ex.Message;
        }
    }

    #endregion

    #region Spremanje podataka ili odustajanje od spremanja

    /// <summary>
    /// Edit mode sends model to EditDetailAsync and add mode sends it to CreateDetailAsync; the
    /// page returns to the list only when the store gives back a non-null result, and otherwise
    /// stays on the form.
    /// </summary>
    private async Task HandleValidSubmitAsync()
    {
        PreracunajVrijednost();
        StatusProizvodaResponse status = new();

        try
        {
            if (Id != Guid.Empty)
            {
                var result = await StatusProizvodaStore.EditDetailAsync(model!);
                if (result != null)
                    IdiNaListu();
                return;
            }

            var statusNew = await StatusProizvodaStore.CreateDetailAsync(model!);
            if (statusNew != null)
                IdiNaListu();
        }
        catch (Exception ex)
        {
            // Store failures are caught here; porukaGreske receives the exception message and the
            // user stays on the page.
            porukaGreske = ex.Message;
        }
    }

    /// <summary>
    /// Entry point for the header Spremi button: Validate() runs the registered validators and
    /// returns true only when there are no validation messages, and only then is the save path
    /// taken.
    /// </summary>
    private async Task HandleSubmit()
    {
        if (editContext!.Validate())
            await HandleValidSubmitAsync();
    }

    private void HandleInValidSubmit() { }

    /// <summary>
    /// Edit mode reloads the stored record and discards local edits. Add mode replaces model and
    /// editContext with new instances, but unlike SetModelAsync it does not set Naziv to an empty
    /// string.
    /// </summary>
    private async Task HandleResetAsync()
    {
        if (Id != Guid.Empty)
            await SetModelAsync();
        else
        {
            model = new();
            editContext = new(model);
            await Task.FromResult<Task>(null!);
        }
    }

    /// <summary>
    /// Sends the user to the status list route through AppNavigation; both the cancel buttons and a
    /// successful save end here.
    /// </summary>
    private void IdiNaListu() => AppNavigation.NavigateTo("statusiproizvoda");
    #endregion

    #region Metode

    /// <summary>
    /// Rounds to two decimals with midpoint values away from zero, then formats with exactly two
    /// decimals, for example 2.345 gives "2.35", -2.345 gives "-2.35" and 1.5 gives "1.50".
    /// </summary>
    public string FormatTo2Dp(decimal myNumber)
    {
        myNumber = Math.Round(myNumber, 2, MidpointRounding.AwayFromZero);
        // string.Format without a format provider uses the current culture, so the decimal
        // separator follows the user's locale.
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

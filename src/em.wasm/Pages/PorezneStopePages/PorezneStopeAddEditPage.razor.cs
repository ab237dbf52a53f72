/*
 * Renders a MudBlazor form that either creates a new PoreznaStopaResponse or edits an existing
 * one, picked by whether the route supplies a Guid. OnInitialized subscribes to PorezniRazredStore
 * list changes and seeds the select options. Every OnParametersSetAsync then calls SetModelAsync,
 * which reloads those options and builds `model` plus a matching EditContext. Until `model`
 * exists, the page shows only a loading or error line. The toolbar's save button validates that
 * EditContext and sends the model to PoreznaStopaStore's edit or create call, returning to the
 * list when the store hands back a result. Dispose removes the store subscription that
 * OnInitialized added.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

using em.wasm.Models;
using em.wasm.Models.Sifrarnici;
using em.wasm.Services;
using Microsoft.JSInterop;
using MudBlazor;

namespace em.wasm.Pages.PorezneStopePages;

/// <summary>
/// Only the two templates with {id:guid} fill `id`. The bare route leaves it null, so Id keeps its
/// Guid.Empty start and the page runs in create mode.
/// </summary>
[Authorize]
[Route("/poreznestopeaddedit")]
[Route("/poreznestopeaddedit/{id:guid}")]
[Route("/poreznestope/{id:guid}")]
public class PorezneStopeAddEditPage : ComponentBase, IDisposable
{
   /// <summary>
   /// Route value as bound by the router. The rest of the page reads the non-nullable Id copy,
   /// where Guid.Empty stands for "new record".
   /// </summary>
   [Parameter]
   public Guid? id { get; set; }
   public Guid Id { get; set; } = Guid.Empty;
   /// <summary>
   /// Replaced with the store's metaData whenever PorezniRazredStore raises its list-changed event.
   /// </summary>
   public Metadata Metadata { get; set; } = new Metadata();
   /// <summary>
   /// Null until SetModelAsync succeeds. BuildRenderTree checks it to decide between the full form
   /// and the loading/error paragraph.
   /// </summary>
   private PoreznaStopaResponse model { get; set; }
   /// <summary>
   /// Holds the message of an exception caught while loading or saving. When `model` is null, a
   /// non-null value here turns the "loading" text into an error text.
   /// </summary>
   private string porukaGreske;
   /// <summary>
   /// Rebuilt every time `model` is replaced, so validation always tracks the current instance.
   /// RenderForm hands it to EditForm, and HandleSubmit validates through it.
   /// </summary>
   private EditContext editContext;

   [Inject]
   private AppNavigation AppNavigation { get; set; }
   [Inject]
   private IPorezniRazredStore PorezniRazredStore { get; set; }
   [Inject]
   private IPoreznaStopaStore PoreznaStopaStore { get; set; }
   /// <summary>
   /// Options for the tax-class select. OnInitialized gives it an empty list when the store has
   /// none cached, so the select's loop has something to iterate before SetModelAsync finishes.
   /// </summary>
   public List<PorezniRazredResponse> listaPoreznihRazreda { get; set; }

   [Inject]
   IJSRuntime JSRuntime { get; set; }
   /// <summary>
   /// Runs after OnInitialized and again on each parameter change, so moving between ids under the
   /// same component instance reloads the model.
   /// </summary>
   protected override async Task OnParametersSetAsync()
   {
      await base.OnParametersSetAsync();
      if (id.HasValue)
      {
         Id = id.Value;
      }
      await SetModelAsync();
   }
   /// <summary>
   /// Runs once, before the first OnParametersSetAsync. It shows the store's cached list
   /// immediately, and the fresh list from SetModelAsync replaces it moments later.
   /// </summary>
   protected override void OnInitialized()
   {
      // This subscription is removed in Dispose. Without that, the store would keep calling into a
      // page that is no longer rendered.
      PorezniRazredStore.OnListStateChanged += OnListStateChanges;
      if (PorezniRazredStore.list != null)
      {
         listaPoreznihRazreda = PorezniRazredStore.list;
      }
      else
      {
         listaPoreznihRazreda = new List<PorezniRazredResponse>();
      }
   }

   public void Dispose()
   {
      PorezniRazredStore.OnListStateChanged -= OnListStateChanges;
   }
   /// <summary>
   /// Invoked by the store when its list changes. It does not call StateHasChanged, so the new
   /// options appear on the page's next render.
   /// </summary>
   public void OnListStateChanges()
   {
      listaPoreznihRazreda = PorezniRazredStore.list;
      Metadata = PorezniRazredStore.metaData;
   }
   /// <summary>
   /// The options list is fetched first, with an empty string argument. It sits outside the try, so
   /// only failures while getting or building the model land in porukaGreske.
   /// </summary>
   private async Task SetModelAsync()
   {
      listaPoreznihRazreda = await PorezniRazredStore.GetList("");

      try
      {
         // Edit mode: the stored record becomes the model. For example, Id = some Guid calls
         // GetDetailById with it and wraps the result in a fresh EditContext.
         if (Id != Guid.Empty)
         {
            model = await PoreznaStopaStore.GetDetailById(Id);
            editContext = new EditContext(model);

         }
         else
         {
            // Create mode defaults. Empty strings keep the text bindings non-null, Stopa starts at
            // 0, and PorezniRazredId = Guid.Empty matches no select option until the user picks
            // one.
            model = new PoreznaStopaResponse()
            {
               Naziv = "",
               Opis = "",
               Color = "",
               Stopa = 0,
               PorezniRazredId = Guid.Empty,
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
   /// Reached from HandleSubmit after validation passes, or from EditForm's own valid submit. Id
   /// picks update versus create. The page navigates back only when the store returns a non-null
   /// object; any exception message is kept in porukaGreske and the user stays on the form.
   /// </summary>
   private async Task HandleValidSubmitAsync()
   {
      PreracunajVrijednost();
      var result = new PoreznaStopaResponse();
      try
      {
         if (Id != Guid.Empty)
         {
            result = await PoreznaStopaStore.EditDetailAsync(model);
            if (result != null) { IdiNaListu(); }
         }
         else
         {
            if (await PoreznaStopaStore.CreateDetailAsync(model) != null) { IdiNaListu(); }
         }
      }
      catch (Exception ex)
      {
         porukaGreske = ex.Message;
      }
   }
   /// <summary>
   /// The toolbar save button sits outside the EditForm, so clicking it cannot submit the form.
   /// This handler runs the EditContext validation itself, which also shows the field messages, and
   /// saves only when every rule passes.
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
   /// Bound to the form's reset event. In edit mode it reloads the record from the store,
   /// discarding unsaved edits. In create mode it swaps in a new PoreznaStopaResponse with type
   /// defaults, so the strings are null here rather than the empty strings SetModelAsync uses.
   /// </summary>
   private async Task HandleResetAsync()
   {
      if (Id != Guid.Empty)
      {
         await SetModelAsync();
      }
      else
      {
         model = new PoreznaStopaResponse();
         editContext = new EditContext(model);
         await Task.FromResult<Task>(null);
      }
   }
   /// <summary>
   /// Shared by the back icon, the cancel button and a successful save, so all three end on the
   /// same list route.
   /// </summary>
   private void IdiNaListu()
   {
      this.AppNavigation.NavigateTo("poreznestope");
   }
   /// <summary>
   /// Rounds half away from zero before formatting to two places. For example, 2.345m becomes 2.35
   /// and prints "2.35", and -2.345m gives "-2.35". The decimal separator comes from the current
   /// culture.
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

   /// <summary>
   /// The render tree is built by hand. Each sequence number is a fixed literal tied to its call
   /// site so Blazor's diffing can match frames between renders; they must stay constant rather
   /// than be computed. The early return means no form or toolbar exists while `model` is null.
   /// </summary>
   protected override void BuildRenderTree(RenderTreeBuilder builder)
   {
      if (model == null)
      {
         builder.OpenElement(0, "p");
         builder.AddContent(1, porukaGreske == null ? "Učitavam..." : "Žao nam je! Došlo je do greške : " + porukaGreske);
         builder.CloseElement();
         return;
      }

      // The toolbar and the form sit in separate containers, which is why saving goes through
      // HandleSubmit instead of a form submit.
      builder.OpenComponent<MudContainer>(1);
      builder.AddAttribute(2, "Class", "mt-3");
      builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderToolbar);
      builder.CloseComponent();

      builder.OpenComponent<MudContainer>(4);
      builder.AddAttribute(5, "MaxWidth", MaxWidth.ExtraExtraLarge);
      builder.AddAttribute(6, "Class", "my-4");
      builder.AddAttribute(7, "ChildContent", (RenderFragment)RenderForm);
      builder.CloseComponent();

      // Floating button that scrolls back to the top once the page is scrolled past the 20-pixel
      // TopOffset.
      builder.OpenComponent<MudScrollToTop>(8);
      builder.AddAttribute(9, "Class", "mr-8 mb-4");
      builder.AddAttribute(10, "TopOffset", 20);
      builder.AddAttribute(11, "ChildContent", (RenderFragment)(top =>
      {
         top.OpenComponent<MudFab>(12);
         top.AddAttribute(13, "Size", Size.Medium);
         top.AddAttribute(14, "Variant", Variant.Filled);
         top.AddAttribute(15, "StartIcon", Icons.Material.Filled.ArrowUpward);
         top.AddAttribute(16, "Color", Color.Primary);
         top.CloseComponent();
      }));
      builder.CloseComponent();

      builder.AddMarkupContent(17, "<br>\r\n   <br>\r\n   <br>");
   }

   /// <summary>
   /// Wraps the toolbar items in a single full-width grid cell whose paper uses d-flex, so the
   /// items lay out in one row.
   /// </summary>
   private void RenderToolbar(RenderTreeBuilder builder)
   {
      builder.OpenComponent<MudGrid>(0);
      builder.AddAttribute(1, "ChildContent", (RenderFragment)(grid =>
      {
         grid.OpenComponent<MudItem>(2);
         grid.AddAttribute(3, "xs", 12);
         grid.AddAttribute(4, "sm", 12);
         grid.AddAttribute(5, "md", 12);
         grid.AddAttribute(6, "ChildContent", (RenderFragment)(item =>
         {
            item.OpenComponent<MudPaper>(7);
            item.AddAttribute(8, "Class", "d-flex");
            item.AddAttribute(9, "Elevation", 0);
            item.AddAttribute(10, "ChildContent", (RenderFragment)RenderToolbarItems);
            item.CloseComponent();
         }));
         grid.CloseComponent();
      }));
      builder.CloseComponent();
   }

   /// <summary>
   /// Lays out five flex children in order: back icon, title, stretching spacer, cancel, save. The
   /// spacer's flex-grow-1 pushes the two buttons to the right edge.
   /// </summary>
   private void RenderToolbarItems(RenderTreeBuilder builder)
   {
      builder.OpenComponent<MudPaper>(0);
      builder.AddAttribute(1, "Class", "flex-grow-0 flex-shrink-0 align-self-center mx-0");
      builder.AddAttribute(2, "Elevation", 0);
      builder.AddAttribute(3, "ChildContent", (RenderFragment)(paper =>
      {
         paper.OpenComponent<MudIconButton>(4);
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
      builder.AddAttribute(12, "ChildContent", (RenderFragment)(paper =>
      {
         paper.OpenComponent<MudText>(13);
         paper.AddAttribute(14, "Typo", Typo.h6);
         paper.AddAttribute(15, "ChildContent", (RenderFragment)(text =>
            text.AddContent(16, Id != Guid.Empty ? "Izmjena poreznih stopa" : "Dodavanje porezne stope")));
         paper.CloseComponent();
      }));
      builder.CloseComponent();

      // Empty paper with flex-grow-1. It only takes up the free space between the title and the
      // buttons.
      builder.OpenComponent<MudPaper>(17);
      builder.AddAttribute(18, "Class", "flex-grow-1 flex-shrink-0 pa-2 mx-1");
      builder.AddAttribute(19, "Elevation", 0);
      builder.CloseComponent();

      builder.OpenComponent<MudPaper>(20);
      builder.AddAttribute(21, "Class", "flex-grow-0 flex-shrink-0 mx-1 align-self-center");
      builder.AddAttribute(22, "Elevation", 0);
      builder.AddAttribute(23, "ChildContent", (RenderFragment)(paper =>
      {
         paper.OpenComponent<MudTooltip>(24);
         paper.AddAttribute(25, "Text", "Odustani od spremanja");
         paper.AddAttribute(26, "ChildContent", (RenderFragment)(tooltip =>
         {
            tooltip.OpenComponent<MudButton>(27);
            tooltip.AddAttribute(28, "StartIcon", Icons.Material.Outlined.Cancel);
            tooltip.AddAttribute(29, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, IdiNaListu));
            tooltip.AddAttribute(30, "Variant", Variant.Outlined);
            tooltip.AddAttribute(31, "Color", Color.Primary);
            tooltip.AddAttribute(32, "Class", "mx-1");
            tooltip.AddAttribute(33, "ChildContent", (RenderFragment)(button => button.AddMarkupContent(34, "Odustani")));
            tooltip.CloseComponent();
         }));
         paper.CloseComponent();
      }));
      builder.CloseComponent();

      builder.OpenComponent<MudPaper>(35);
      builder.AddAttribute(36, "Class", "flex-grow-0 flex-shrink-0 align-self-center");
      builder.AddAttribute(37, "Elevation", 0);
      builder.AddAttribute(38, "ChildContent", (RenderFragment)(paper =>
      {
         paper.OpenComponent<MudTooltip>(39);
         paper.AddAttribute(40, "Text", "Spremi promjene");
         paper.AddAttribute(41, "ChildContent", (RenderFragment)(tooltip =>
         {
            tooltip.OpenComponent<MudButton>(42);
            // Wired to HandleSubmit rather than HandleValidSubmitAsync, so validation runs before
            // any store call.
            tooltip.AddAttribute(43, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleSubmit));
            tooltip.AddAttribute(44, "StartIcon", Icons.Material.Outlined.Save);
            tooltip.AddAttribute(45, "Variant", Variant.Filled);
            tooltip.AddAttribute(46, "Color", Color.Error);
            tooltip.AddAttribute(47, "Class", "ml-1");
            tooltip.AddAttribute(48, "ChildContent", (RenderFragment)(button => button.AddMarkupContent(49, "Spremi")));
            tooltip.CloseComponent();
         }));
         paper.CloseComponent();
      }));
      builder.CloseComponent();
   }

   /// <summary>
   /// EditForm receives the page's editContext instead of a Model. That keeps its validation state
   /// the same object HandleSubmit validates, and it stays correct after SetModelAsync or
   /// HandleResetAsync replaces the context.
   /// </summary>
   private void RenderForm(RenderTreeBuilder builder)
   {
      builder.OpenComponent<MudPaper>(0);
      builder.AddAttribute(1, "Elevation", 4);
      builder.AddAttribute(2, "Class", "pa-3");
      builder.AddAttribute(3, "ChildContent", (RenderFragment)(paper =>
      {
         paper.OpenComponent<EditForm>(4);
         paper.AddAttribute(5, "EditContext", editContext);
         paper.AddAttribute(6, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmitAsync));
         paper.AddAttribute(7, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleInValidSubmit));
         paper.AddAttribute(8, "onreset", EventCallback.Factory.Create<EventArgs>(this, HandleResetAsync));
         paper.AddAttribute(9, "Class", "pa-0 ma-0");
         // EditForm's ChildContent takes the context as an argument. The lambda ignores it because
         // the editContext field is the same instance.
         paper.AddAttribute(10, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormContent));
         paper.CloseComponent();
      }));
      builder.CloseComponent();
   }

   private void RenderFormContent(RenderTreeBuilder builder)
   {
      // Hooks data-annotation validation into the cascaded EditContext. Without it,
      // editContext.Validate() in HandleSubmit would have no rules to check against the model's
      // attributes.
      builder.OpenComponent<DataAnnotationsValidator>(0);
      builder.CloseComponent();

      builder.OpenComponent<MudCard>(1);
      builder.AddAttribute(2, "Elevation", 0);
      builder.AddAttribute(3, "ChildContent", (RenderFragment)(card =>
      {
         card.OpenComponent<MudCardContent>(4);
         card.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
         {
            content.OpenComponent<MudGrid>(6);
            content.AddAttribute(7, "ChildContent", (RenderFragment)RenderFields);
            content.CloseComponent();
         }));
         card.CloseComponent();
      }));
      builder.CloseComponent();
   }

   /// <summary>
   /// Each input sits in a MudItem with xs/sm/md widths, for example the select takes half a row
   /// from sm up and the text fields take a full row. Value/ValueChanged pairs write edits straight
   /// into `model`, and each For expression ties an input to its model property so validation
   /// messages appear beside it.
   /// </summary>
   private void RenderFields(RenderTreeBuilder builder)
   {
      builder.OpenComponent<MudItem>(0);
      builder.AddAttribute(1, "xs", 12);
      builder.AddAttribute(2, "sm", 6);
      builder.AddAttribute(3, "md", 6);
      builder.AddAttribute(4, "ChildContent", (RenderFragment)(item =>
      {
         item.OpenComponent<MudSelect<Guid>>(5);
         item.AddAttribute(6, "For", (Expression<Func<Guid>>)(() => model.PorezniRazredId));
         item.AddAttribute(7, "Label", "Pripadajući porezni razred");
         item.AddAttribute(8, "Variant", Variant.Outlined);
         item.AddAttribute(9, "AnchorOrigin", Origin.BottomCenter);
         item.AddAttribute(10, "Dense", true);
         item.AddAttribute(11, "HelperText", "U kojem se poreznom razredu nalazi trenutna stopa?");
         item.AddAttribute(12, "Value", model.PorezniRazredId);
         item.AddAttribute(13, "ValueChanged", EventCallback.Factory.Create<Guid>(this, value => model.PorezniRazredId = value));
         item.AddAttribute(14, "ChildContent", (RenderFragment)(select =>
         {
            // The loop reuses sequence numbers 15–18 for every option. Blazor compares repeated
            // frames by position, so options keep their order from listaPoreznihRazreda.
            foreach (var porRaz in listaPoreznihRazreda)
            {
               select.OpenComponent<MudSelectItem<Guid>>(15);
               select.AddAttribute(16, "Value", porRaz.Id);
               select.AddAttribute(17, "ChildContent", (RenderFragment)(option => option.AddContent(18, porRaz.Naziv)));
               select.CloseComponent();
            }
         }));
         item.CloseComponent();
      }));
      builder.CloseComponent();

      builder.OpenComponent<MudItem>(19);
      builder.AddAttribute(20, "xs", 12);
      builder.AddAttribute(21, "sm", 12);
      builder.AddAttribute(22, "md", 12);
      builder.AddAttribute(23, "ChildContent", (RenderFragment)(item =>
      {
         item.OpenComponent<MudTextField<string>>(24);
         item.AddAttribute(25, "Immediate", true);
         item.AddAttribute(26, "autocomplete", "false");
         item.AddAttribute(27, "Required", true);
         item.AddAttribute(28, "For", (Expression<Func<string>>)(() => model.Naziv));
         item.AddAttribute(29, "Label", "Naziv porezne stope");
         item.AddAttribute(30, "Variant", Variant.Outlined);
         item.AddAttribute(31, "Margin", Margin.Dense);
         item.AddAttribute(32, "HelperText", "Naziv porezne stope");
         item.AddAttribute(33, "Value", model.Naziv);
         item.AddAttribute(34, "ValueChanged", EventCallback.Factory.Create<string>(this, value => model.Naziv = value));
         item.CloseComponent();
      }));
      builder.CloseComponent();

      builder.OpenComponent<MudItem>(35);
      builder.AddAttribute(36, "xs", 12);
      builder.AddAttribute(37, "sm", 12);
      builder.AddAttribute(38, "md", 12);
      builder.AddAttribute(39, "ChildContent", (RenderFragment)(item =>
      {
         item.OpenComponent<MudTextField<string>>(40);
         item.AddAttribute(41, "Immediate", true);
         item.AddAttribute(42, "Lines", 5);
         item.AddAttribute(43, "autocomplete", "false");
         item.AddAttribute(44, "For", (Expression<Func<string>>)(() => model.Opis));
         item.AddAttribute(45, "Label", "Opis");
         item.AddAttribute(46, "Variant", Variant.Outlined);
         item.AddAttribute(47, "Margin", Margin.Dense);
         item.AddAttribute(48, "HelperText", "Opis");
         item.AddAttribute(49, "Value", model.Opis);
         item.AddAttribute(50, "ValueChanged", EventCallback.Factory.Create<string>(this, value => model.Opis = value));
         item.CloseComponent();
      }));
      builder.CloseComponent();

      builder.OpenComponent<MudItem>(51);
      builder.AddAttribute(52, "xs", 12);
      builder.AddAttribute(53, "sm", 12);
      builder.AddAttribute(54, "md", 4);
      builder.AddAttribute(55, "ChildContent", (RenderFragment)(item =>
      {
         item.OpenComponent<MudNumericField<decimal>>(56);
         item.AddAttribute(57, "Class", "mt-1");
         item.AddAttribute(58, "For", (Expression<Func<decimal>>)(() => model.Stopa));
         item.AddAttribute(59, "Label", "Stopa %");
         item.AddAttribute(60, "Variant", Variant.Outlined);
         item.AddAttribute(61, "Margin", Margin.Dense);
         item.AddAttribute(62, "HelperText", "Stopa poreza");
         item.AddAttribute(63, "Adornment", Adornment.End);
         item.AddAttribute(64, "AdornmentText", "%");
         // Arrows change the value by 0.1, and F1 shows one decimal. For example, 25 displays as
         // "25.0" and one step up gives 25.1.
         item.AddAttribute(65, "Step", 0.1m);
         item.AddAttribute(66, "Format", "F1");
         item.AddAttribute(67, "Value", model.Stopa);
         item.AddAttribute(68, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => model.Stopa = value));
         item.CloseComponent();
      }));
      builder.CloseComponent();

      builder.OpenComponent<MudItem>(69);
      builder.AddAttribute(70, "xs", 12);
      builder.AddAttribute(71, "sm", 12);
      builder.AddAttribute(72, "md", 4);
      builder.AddAttribute(73, "ChildContent", (RenderFragment)(item =>
      {
         item.OpenComponent<MudDatePicker>(74);
         item.AddAttribute(75, "Class", "pa-0 ma-0");
         item.AddAttribute(76, "T", "Nullable<DateTime>");
         item.AddAttribute(77, "DateFormat", "dd.MM.yyyy");
         item.AddAttribute(78, "PickerVariant", PickerVariant.Dialog);
         item.AddAttribute(79, "Variant", Variant.Outlined);
         item.AddAttribute(80, "HelperText", "Primjenjuje se od ...");
         item.AddAttribute(81, "Margin", Margin.Dense);
         item.AddAttribute(82, "Label", "Primjenjuje se od");
         item.AddAttribute(83, "ClosingDelay", 100);
         item.AddAttribute(84, "DisplayMonths", 1);
         item.AddAttribute(85, "TitleDateFormat", "dd.MM.yyyy");
         item.AddAttribute(86, "Editable", false);
         // Required together with RequiredError shows that message while no date is chosen.
         // Editable false restricts input to the dialog picker.
         item.AddAttribute(88, "Required", true);
         item.AddAttribute(89, "RequiredError", "Datum od kada vrijedi se mora popuniti");
         item.AddAttribute(90, "ErrorText", "Datum nije ispravan");
         // Two-way binding on the nullable VrijediOd. A new record starts with whatever default
         // that property has, because SetModelAsync does not set it.
         item.AddAttribute(91, "Date", model.VrijediOd);
         item.AddAttribute(92, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, value => model.VrijediOd = value));
         item.CloseComponent();
      }));
      builder.CloseComponent();

      builder.OpenComponent<MudItem>(93);
      builder.AddAttribute(94, "xs", 12);
      builder.AddAttribute(95, "sm", 12);
      builder.AddAttribute(96, "md", 4);
      builder.AddAttribute(97, "ChildContent", (RenderFragment)(item =>
      {
         item.OpenComponent<MudColorPicker>(98);
         item.AddAttribute(99, "Label", "Boja");
         item.AddAttribute(100, "ColorPickerView", ColorPickerView.Grid);
         // The inline CSS colour follows the stored value. For a new record Color is "", which
         // yields "color: ;".
         item.AddAttribute(101, "Style", "color: " + model.Color + ";");
         item.AddAttribute(102, "Placeholder", "Izaberite boju");
         item.AddAttribute(103, "Variant", Variant.Outlined);
         item.AddAttribute(104, "Margin", Margin.Dense);
         // Text and TextChanged bind the picker's string form to model.Color, so the chosen colour
         // is saved as that text.
         item.AddAttribute(105, "Text", model.Color);
         item.AddAttribute(106, "TextChanged", EventCallback.Factory.Create<string>(this, value => model.Color = value));
         item.CloseComponent();
      }));
      builder.CloseComponent();
   }
}

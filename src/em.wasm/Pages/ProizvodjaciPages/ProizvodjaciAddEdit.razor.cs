/*
 * Shows a page with a form for one ProizvodjacResponse, built by hand through RenderTreeBuilder
 * instead of Razor markup. OnParametersSetAsync copies the route id into Id, and SetModelAsync
 * then either loads the record from IProizvodjacStore or creates a blank one. In both cases it
 * builds the EditContext that the EditForm and the toolbar's Spremi button share. Until model is
 * set, only a loading or error paragraph renders. Saving validates that EditContext and then calls
 * EditDetailAsync when Id is set, or CreateDetailAsync when it is not. A non-null result navigates
 * back to the list; exceptions from the store are stored in porukaGreske.
 */
using em.wasm.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using em.wasm.Models.Sifrarnici;
using MudBlazor;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using Microsoft.JSInterop;

namespace em.wasm.Pages.ProizvodjaciPages
{
    /// <summary>
    /// The two routes with a guid constraint fill id and open an existing record; the bare route
    /// leaves id null, so Id stays Guid.Empty and the page works in create mode.
    /// </summary>
    [Authorize]
    [Route("/proizvodjaciaddedit")]
    [Route("/proizvodjaciaddedit/{id:guid}")]
    [Route("/proizvodjaci/{id:guid}")]
    public class ProizvodjaciAddEdit : ComponentBase
    {
        [Inject]
        private AppNavigation AppNavigation { get; set; } = default!;
        [Inject]
        private IProizvodjacStore ProizvodjacStore { get; set; } = default!;
        [Inject]
        private IJSRuntime JSRuntime { get; set; } = default!;
        [Parameter]
        public Guid? id { get; set; }
        /// <summary>
        /// Non-nullable copy of the route id that the rest of the class tests; Guid.Empty is the
        /// marker for a new record.
        /// </summary>
        public Guid Id { get; set; } = Guid.Empty;
        private ProizvodjacResponse model { get; set; } = default!;
        private string porukaGreske = default!;
        /// <summary>
        /// Replaced every time model is replaced, so validation state always belongs to the current
        /// model instance.
        /// </summary>
        private EditContext editContext = default!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // model stays null while loading, and also when SetModelAsync caught an exception
            // before assigning it.
            if (model == null)
            {
                builder.OpenElement(0, "p");
                // porukaGreske is still null during the first load; it is set only in a catch
                // block.
                builder.AddContent(1, porukaGreske == null ? "Učitavam..." : "Žao nam je! Došlo je do greške : " + porukaGreske);
                builder.CloseElement();
                return;
            }

            builder.OpenComponent<MudContainer>(1);
            builder.AddAttribute(2, "Class", "mt-3");
            // Each method group is cast to RenderFragment so the container renders it as its child
            // content with its own sequence numbers.
            builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderZaglavlje);
            builder.CloseComponent();

            builder.OpenComponent<MudContainer>(4);
            builder.AddAttribute(5, "MaxWidth", MaxWidth.Large);
            builder.AddAttribute(6, "Class", "my-4");
            builder.AddAttribute(7, "ChildContent", (RenderFragment)RenderFormu);
            builder.CloseComponent();

            builder.OpenComponent<MudScrollToTop>(8);
            builder.AddAttribute(9, "Class", "mr-8 mb-4");
            builder.AddAttribute(10, "TopOffset", 20);
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(vrh =>
            {
                vrh.OpenComponent<MudFab>(0);
                vrh.AddAttribute(1, "Size", Size.Medium);
                vrh.AddAttribute(2, "Variant", Variant.Filled);
                vrh.AddAttribute(3, "StartIcon", Icons.Material.Filled.ArrowUpward);
                vrh.AddAttribute(4, "Color", Color.Primary);
                vrh.CloseComponent();
            }));
            builder.CloseComponent();

            builder.AddMarkupContent(12, "<br>\r\n   <br>\r\n   <br>");
        }

        private void RenderZaglavlje(RenderTreeBuilder b)
        {
            b.OpenComponent<MudGrid>(0);
            b.AddAttribute(1, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(0);
                grid.AddAttribute(1, "xs", 12);
                grid.AddAttribute(2, "sm", 12);
                grid.AddAttribute(3, "md", 12);
                grid.AddAttribute(4, "ChildContent", (RenderFragment)(item =>
                    DodajPapir(item, 0, "d-flex", RenderTraku)));
                grid.CloseComponent();
            }));
            b.CloseComponent();
        }

        private void RenderTraku(RenderTreeBuilder b)
        {
            // DodajPapir uses four sequence numbers (seq to seq+3), so callers space their calls
            // by 10 to keep the ranges from overlapping within one builder.
            DodajPapir(b, 0, "flex-grow-0 flex-shrink-0 align-self-center mx-0", nazad =>
            {
                nazad.OpenComponent<MudIconButton>(0);
                nazad.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, IdiNaListu));
                nazad.AddAttribute(2, "Icon", Icons.Material.Outlined.ArrowBack);
                nazad.AddAttribute(3, "Size", Size.Medium);
                nazad.AddAttribute(4, "Color", Color.Primary);
                nazad.CloseComponent();
            });

            DodajPapir(b, 10, "flex-grow-0 flex-shrink-0 align-self-center mx-0 ml-1", naslov =>
            {
                naslov.OpenComponent<MudText>(0);
                naslov.AddAttribute(1, "Typo", Typo.h6);
                naslov.AddAttribute(2, "ChildContent", (RenderFragment)(tekst =>
                    tekst.AddContent(0, Id != Guid.Empty ? "Izmjena proizvođača" : "Dodavanje proizvođača")));
                naslov.CloseComponent();
            });

            // Passing null content gives an empty paper that only grows (flex-grow-1), pushing the
            // two buttons to the right edge.
            DodajPapir(b, 20, "flex-grow-1 flex-shrink-0 pa-2 mx-1", null);

            DodajPapir(b, 30, "flex-grow-0 flex-shrink-0 mx-1 align-self-center", odustani =>
                DodajDugme(odustani, "Odustani od spremanja", "Odustani", Icons.Material.Outlined.Cancel,
                    EventCallback.Factory.Create<MouseEventArgs>(this, IdiNaListu), Variant.Outlined, Color.Primary, "mx-1"));

            // This button sits outside the EditForm, so it cannot trigger the form's submit; it
            // calls HandleSubmit, which validates by hand.
            DodajPapir(b, 40, "flex-grow-0 flex-shrink-0 align-self-center", spremi =>
                DodajDugme(spremi, "Spremi promjene", "Spremi", Icons.Material.Outlined.Save,
                    EventCallback.Factory.Create<MouseEventArgs>(this, HandleSubmit), Variant.Filled, Color.Error, "ml-1"));
        }

        private void RenderFormu(RenderTreeBuilder b)
        {
            b.OpenComponent<MudPaper>(0);
            b.AddAttribute(1, "Elevation", 4);
            b.AddAttribute(2, "Class", "pa-3");
            b.AddAttribute(3, "ChildContent", (RenderFragment)(papir =>
            {
                papir.OpenComponent<EditForm>(0);
                papir.AddAttribute(1, "EditContext", editContext);
                // Both submit paths end in HandleValidSubmitAsync: the form's own submit through
                // OnValidSubmit, and the toolbar button through HandleSubmit.
                papir.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmitAsync));
                papir.AddAttribute(3, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleInValidSubmit));
                papir.AddAttribute(4, "onreset", EventCallback.Factory.Create<EventArgs>(this, HandleResetAsync));
                papir.AddAttribute(5, "Class", "pa-0 ma-0");
                // The EditContext argument passed in by the form is ignored, because
                // RenderSadrzajForme reads fields such as editContext and model directly.
                papir.AddAttribute(6, "ChildContent", (RenderFragment<EditContext>)(context => RenderSadrzajForme));
                papir.CloseComponent();
            }));
            b.CloseComponent();
        }

        private void RenderSadrzajForme(RenderTreeBuilder b)
        {
            // Without this validator, editContext.Validate() would check no data-annotation rules
            // on model.
            b.OpenComponent<DataAnnotationsValidator>(0);
            b.CloseComponent();

            b.OpenComponent<MudCard>(1);
            b.AddAttribute(2, "Elevation", 0);
            b.AddAttribute(3, "ChildContent", (RenderFragment)(kartica =>
            {
                kartica.OpenComponent<MudCardHeader>(0);
                kartica.AddAttribute(1, "CardHeaderContent", (RenderFragment)(zaglavlje =>
                    DodajPapir(zaglavlje, 0, "d-flex ma-0 pa-0", naslov =>
                    {
                        naslov.OpenComponent<MudText>(0);
                        naslov.AddAttribute(1, "Typo", Typo.h6);
                        naslov.AddAttribute(2, "ChildContent", (RenderFragment)(tekst =>
                        {
                            tekst.OpenComponent<MudTooltip>(0);
                            tekst.AddAttribute(1, "Text", "Naziv");
                            // Shows the current Naziv; it updates on each keystroke because the
                            // text field is Immediate.
                            tekst.AddAttribute(2, "ChildContent", (RenderFragment)(naziv => naziv.AddContent(0, model.Naziv)));
                            tekst.CloseComponent();
                        }));
                        naslov.CloseComponent();
                    })));
                kartica.CloseComponent();

                kartica.OpenComponent<MudCardContent>(2);
                kartica.AddAttribute(3, "ChildContent", (RenderFragment)(sadrzaj =>
                {
                    sadrzaj.OpenComponent<MudGrid>(0);
                    sadrzaj.AddAttribute(1, "ChildContent", (RenderFragment)(grid =>
                    {
                        grid.OpenComponent<MudItem>(0);
                        grid.AddAttribute(1, "xs", 12);
                        grid.AddAttribute(2, "sm", 12);
                        grid.AddAttribute(3, "md", 6);
                        grid.AddAttribute(4, "ChildContent", (RenderFragment)RenderPoljeNaziv);
                        grid.CloseComponent();
                    }));
                    sadrzaj.CloseComponent();
                }));
                kartica.CloseComponent();
            }));
            b.CloseComponent();
        }

        private void RenderPoljeNaziv(RenderTreeBuilder b)
        {
            b.OpenComponent<MudTextField<string>>(0);
            // Immediate makes ValueChanged fire on every input instead of on blur, which keeps the
            // header tooltip text in sync.
            b.AddAttribute(1, "Immediate", true);
            b.AddAttribute(2, "autocomplete", "false");
            b.AddAttribute(3, "Required", true);
            // Links the field to model.Naziv in the EditContext, so messages for that property
            // appear under this input.
            b.AddAttribute(4, "For", (Expression<Func<string>>)(() => model.Naziv));
            b.AddAttribute(5, "Label", "Naziv");
            b.AddAttribute(6, "Variant", Variant.Outlined);
            b.AddAttribute(7, "Margin", Margin.Dense);
            b.AddAttribute(8, "Placeholder", "Naziv");
            b.AddAttribute(9, "Value", model.Naziv);
            // The callback is created with this as receiver, so each change writes into model and
            // re-renders this component.
            b.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<string>(this, vrijednost => model.Naziv = vrijednost));
            b.CloseComponent();
        }

        /// <summary>
        /// Wraps content in a flat MudPaper (Elevation 0) that carries only a CSS class. Sequence
        /// numbers start at seq, and ChildContent is added only when sadrzaj is non-null.
        /// </summary>
        private static void DodajPapir(RenderTreeBuilder b, int seq, string klasa, RenderFragment? sadrzaj)
        {
            b.OpenComponent<MudPaper>(seq);
            b.AddAttribute(seq + 1, "Class", klasa);
            b.AddAttribute(seq + 2, "Elevation", 0);
            if (sadrzaj != null)
                b.AddAttribute(seq + 3, "ChildContent", sadrzaj);
            b.CloseComponent();
        }

        /// <summary>
        /// Builds a tooltip around a button. It is always called as the body of a fragment, so its
        /// sequence numbers start again at 0.
        /// </summary>
        private static void DodajDugme(RenderTreeBuilder b, string opis, string tekst, string ikona,
            EventCallback<MouseEventArgs> klik, Variant varijanta, Color boja, string klasa)
        {
            b.OpenComponent<MudTooltip>(0);
            b.AddAttribute(1, "Text", opis);
            b.AddAttribute(2, "ChildContent", (RenderFragment)(tooltip =>
            {
                tooltip.OpenComponent<MudButton>(0);
                tooltip.AddAttribute(1, "StartIcon", ikona);
                tooltip.AddAttribute(2, "onclick", klik);
                tooltip.AddAttribute(3, "Variant", varijanta);
                tooltip.AddAttribute(4, "Color", boja);
                tooltip.AddAttribute(5, "Class", klasa);
                tooltip.AddAttribute(6, "ChildContent", (RenderFragment)(natpis => natpis.AddContent(0, tekst)));
                tooltip.CloseComponent();
            }));
            b.CloseComponent();
        }

        /// <summary>
        /// Runs on every parameter change, including moving between two guid routes, so the model
        /// is reloaded each time.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            // A null id leaves Id unchanged instead of resetting it.
            if (id != null)
                Id = (Guid)id;
            await SetModelAsync();
        }
        private async Task SetModelAsync()
        {
            try
            {
                if (Id != Guid.Empty)
                {
                    // If this call throws, model is not assigned, and the page keeps showing the
                    // error paragraph instead of the form.
                    model = await ProizvodjacStore.GetDetailById(Id);
                    editContext = new EditContext(model);
                }
                else
                {
                    // Naziv starts as an empty string rather than null, so the required text field
                    // starts out empty and its validation has a value to check.
                    model = new ProizvodjacResponse { Naziv = "" };
                    editContext = new EditContext(model);
                    await Task.FromResult<Task>(null);
                }
            }
            catch (Exception e)
            {
                // Only the message is kept; it is shown only while model is null.
                porukaGreske = e.Message;
            }
        }
        private async Task HandleValidSubmitAsync()
        {
            PreracunajVrijednost();
            var response = new ProizvodjacResponse();
            try
            {
                // The same Id test as the title decides between editing and creating.
                if (Id != Guid.Empty)
                {
                    response = await ProizvodjacStore.EditDetailAsync(model);
                    // A null response leaves the user on the page with the edits still in place.
                    if (response != null)
                    {
                        IdiNaListu();
                    }
                }
                else
                {
                    response = await ProizvodjacStore.CreateDetailAsync(model);
                    if (response != null)
                    {
                        IdiNaListu();
                    }
                }
            }
            catch (Exception e)
            {
                // Here model is already set, so BuildRenderTree still renders the form instead of
                // this message.
                porukaGreske = e.Message;
            }
        }
        private async Task HandleSubmit()
        {
            // Validate() runs every registered validator and fills in the field messages; the save
            // happens only when no messages remain.
            if (editContext.Validate())
                await HandleValidSubmitAsync();
        }
        private void HandleInValidSubmit()
        {
        }
        /// <summary>
        /// Bound to the form's onreset. For an existing record, it reloads from the store and
        /// throws away local edits. For a new one, it swaps in a fresh model with a new
        /// EditContext.
        /// </summary>
        private async Task HandleResetAsync()
        {
            if (Id != Guid.Empty)
            {
                await SetModelAsync();
            }
            else
            {
                model = new ProizvodjacResponse();
                editContext = new EditContext(model);
                await Task.FromResult<Task>(null);
            }
        }
        private void IdiNaListu()
        {
            // The path is relative, so it resolves against the app's base URI.
            AppNavigation.NavigateTo($"proizvodjaci");
        }
        /// <summary>
        /// Rounds before formatting so midpoints go away from zero. For example, 2.345 becomes
        /// "2.35", -2.345 becomes "-2.35", and 3 becomes "3.00". The decimal separator comes from
        /// the current culture.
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

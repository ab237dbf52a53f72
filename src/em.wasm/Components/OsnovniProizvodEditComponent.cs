/*
 * Edit form for a base product that works either as a routed page or inside a MudDialog. It also
 * supplies the static form builders that ProizvodAddEditComponent reuses. Each time parameters are
 * set, it loads units, catalogues and manufacturers, then either fetches the product by id or
 * starts a blank one. Saving creates or edits depending on whether the model id is Guid.Empty.
 * Whether a dialog is cascaded decides if finishing closes the dialog or navigates away.
 */
using System.Linq.Expressions;
using em.wasm.Models.Sifrarnici;
using em.wasm.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace em.wasm.Components
{
    /// <summary>
    /// Forma osnovnog proizvoda (bez id-a: novi), na stranici ili u dijalogu.
    /// </summary>
    [Authorize]
    public class OsnovniProizvodEditComponent : ComponentBase
    {
        /// <summary>
        /// Cascaded only when the component is shown inside a MudDialog; on a normal page it is
        /// null.
        /// </summary>
        [CascadingParameter] private MudDialogInstance MudDialog { get; set; }
        [Parameter] public Guid? id { get; set; }

        [Inject] private AppNavigation AppNavigation { get; set; }
        [Inject] private IOsnovniProizvodStore OsnovniProizvodStore { get; set; }
        [Inject] private IJedinicaMjereStore JedinicaMjereStore { get; set; }
        [Inject] private IKatalogStore KatalogStore { get; set; }
        [Inject] private IProizvodjacStore ProizvodjacStore { get; set; }

        private OsnovniProizvodResponse model;
        private List<JedinicaMjereResponse> jediniceMjera = new();
        private List<KatalogResponse> katalozi = new();
        private List<ProizvodjacResponse> proizvodjaci = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Only a loading paragraph is shown until OnParametersSetAsync assigns a model. The
            // same happens if the store returned no product for the id.
            if (model == null)
            {
                builder.AddMarkupContent(0, "<p>Učitavam...</p>");
                return;
            }
            DodajFormu(builder, this, model, model.Id == Guid.Empty ? "Novi osnovni proizvod" : "Izmjena osnovnog proizvoda", SpremiAsync, RenderPolja, Odustani);
        }

        private void RenderPolja(RenderTreeBuilder builder)
        {
            DodajTekst(builder, this, "Naziv", model.Naziv, value => model.Naziv = value, () => model.Naziv);
            DodajTekst(builder, this, "Kataloški broj", model.KataloskiBroj, value => model.KataloskiBroj = value, () => model.KataloskiBroj);
            // A unit displays as its full name followed by its mark in parentheses. An unset unit
            // shows an empty string.
            DodajIzbor(builder, this, "Jedinica mjere", jediniceMjera, model.JedinicaMjere, value => model.JedinicaMjere = value, () => model.JedinicaMjere, j => j == null ? "" : $"{j.PuniNaziv} ({j.Oznaka})");
            DodajIzbor(builder, this, "Katalog", katalozi, model.Katalog, value => model.Katalog = value, () => model.Katalog, k => k?.Naziv);
            DodajIzbor(builder, this, "Proizvođač", proizvodjaci, model.Proizvodjac, value => model.Proizvodjac = value, () => model.Proizvodjac, p => p?.Naziv);
        }

        /// <summary>
        /// EditForm s validacijom, naslovom, poljima i gumbima Odustani i Spremi (i za ProizvodAddEditComponent).
        /// </summary>
        internal static void DodajFormu(RenderTreeBuilder builder, ComponentBase primatelj, object model, string naslov, Func<Task> spremi, RenderFragment polja, Action odustani)
        {
            // The model instance becomes the EditForm's model, so validation runs against the same
            // object that the field callbacks change.
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "Model", model);
            // spremi is called only when the DataAnnotationsValidator inside the form reports no
            // errors.
            builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(primatelj, spremi));
            builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.OpenComponent<DataAnnotationsValidator>(4);
                form.CloseComponent();

                form.OpenComponent<MudCard>(5);
                form.AddAttribute(6, "Elevation", 0);
                form.AddAttribute(7, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<MudCardHeader>(8);
                    card.AddAttribute(9, "CardHeaderContent", (RenderFragment)(header =>
                    {
                        header.OpenComponent<MudText>(10);
                        header.AddAttribute(11, "Typo", Typo.h6);
                        header.AddAttribute(12, "ChildContent", (RenderFragment)(text => text.AddContent(13, naslov)));
                        header.CloseComponent();
                    }));
                    card.CloseComponent();

                    card.OpenComponent<MudCardContent>(14);
                    // The caller's field fragment is inserted here, so each form supplies only its
                    // own inputs.
                    card.AddAttribute(15, "ChildContent", polja);
                    card.CloseComponent();

                    card.OpenComponent<MudCardActions>(16);
                    card.AddAttribute(17, "ChildContent", (RenderFragment)(actions =>
                    {
                        actions.OpenComponent<MudButton>(18);
                        actions.AddAttribute(19, "Variant", Variant.Outlined);
                        actions.AddAttribute(20, "Color", Color.Primary);
                        // Odustani is an ordinary click. Spremi below is a submit button, which
                        // triggers the form's validation and then OnValidSubmit.
                        actions.AddAttribute(21, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(primatelj, odustani));
                        actions.AddAttribute(22, "ChildContent", (RenderFragment)(text => text.AddContent(23, "Odustani")));
                        actions.CloseComponent();
                        actions.OpenComponent<MudButton>(24);
                        actions.AddAttribute(25, "ButtonType", ButtonType.Submit);
                        actions.AddAttribute(26, "Variant", Variant.Filled);
                        actions.AddAttribute(27, "Color", Color.Error);
                        actions.AddAttribute(28, "Class", "ml-2");
                        actions.AddAttribute(29, "ChildContent", (RenderFragment)(text => text.AddContent(30, "Spremi")));
                        actions.CloseComponent();
                    }));
                    card.CloseComponent();
                }));
                form.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Adds an outlined text field with hand-made binding: Value shows vrijednost and
        /// ValueChanged calls postavi. za is an expression, which lets MudBlazor find the property
        /// for validation messages. The callback is created on primatelj, so that component
        /// re-renders after each change.
        /// </summary>
        internal static void DodajTekst(RenderTreeBuilder builder, ComponentBase primatelj, string label, string vrijednost, Action<string> postavi, Expression<Func<string>> za)
        {
            builder.OpenComponent<MudTextField<string>>(0);
            builder.AddAttribute(1, "Label", label);
            builder.AddAttribute(2, "Variant", Variant.Outlined);
            builder.AddAttribute(3, "Margin", Margin.Dense);
            builder.AddAttribute(4, "For", za);
            builder.AddAttribute(5, "Value", vrijednost);
            builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create(primatelj, postavi));
            builder.CloseComponent();
        }

        /// <summary>
        /// Generic select over stavke. Each item becomes a MudSelectItem whose label comes from
        /// naziv through ToStringFunc. Value binding and validation work as in DodajTekst. The item
        /// list is enumerated when the fragment renders, so the options reflect the list at that
        /// time.
        /// </summary>
        internal static void DodajIzbor<T>(RenderTreeBuilder builder, ComponentBase primatelj, string label, List<T> stavke, T vrijednost, Action<T> postavi, Expression<Func<T>> za, Func<T, string> naziv)
        {
            builder.OpenComponent<MudSelect<T>>(0);
            builder.AddAttribute(1, "Label", label);
            builder.AddAttribute(2, "Variant", Variant.Outlined);
            builder.AddAttribute(3, "Margin", Margin.Dense);
            builder.AddAttribute(4, "Class", "mt-2");
            builder.AddAttribute(5, "For", za);
            builder.AddAttribute(6, "ToStringFunc", naziv);
            builder.AddAttribute(7, "Value", vrijednost);
            builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create(primatelj, postavi));
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(izbor =>
            {
                foreach (var stavka in stavke)
                {
                    izbor.OpenComponent<MudSelectItem<T>>(10);
                    izbor.AddAttribute(11, "Value", stavka);
                    izbor.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        protected override async Task OnParametersSetAsync()
        {
            // The three lookup lists are reloaded every time parameters are set. A null from a
            // store becomes an empty list, so the select renders with no items.
            jediniceMjera = await JedinicaMjereStore.GetList("") ?? new();
            katalozi = await KatalogStore.GetList("") ?? new();
            proizvodjaci = await ProizvodjacStore.GetList("") ?? new();
            // Only a non-null, non-empty id loads an existing product. A null id or Guid.Empty
            // starts a new product with empty strings and no unit, catalogue or manufacturer.
            model = id is Guid postojeci && postojeci != Guid.Empty
                ? await OsnovniProizvodStore.GetDetailById(postojeci)
                : new OsnovniProizvodResponse { Naziv = "", KataloskiBroj = "", JedinicaMjere = null, Katalog = null, Proizvodjac = null };
        }

        private async Task SpremiAsync()
        {
            // Guid.Empty marks a product that was never saved, so it is created; any other id is
            // edited.
            var spremljen = model.Id == Guid.Empty
                ? await OsnovniProizvodStore.CreateOsnovniProizvodAsync(model)
                : await OsnovniProizvodStore.EditDetailAsync(model);
            // A null result leaves the user on the form with their input intact.
            if (spremljen == null)
            {
                return;
            }
            if (MudDialog != null)
            {
                // The saved product is fetched again through the store before the dialog closes
                // with its id as the result.
                await OsnovniProizvodStore.GetDetailById(spremljen.Id);
                MudDialog.Close(DialogResult.Ok(spremljen.Id));
            }
            else
            {
                // On a page, navigation goes to the saved product's own route. For a new product,
                // this route carries the id returned by the create call.
                AppNavigation.NavigateTo($"osnovniproizvodi/{spremljen.Id}");
            }
        }

        private void Odustani()
        {
            if (MudDialog != null)
            {
                MudDialog.Cancel();
            }
            else
            {
                AppNavigation.NavigateTo("osnovniproizvodi");
            }
        }
    }
}

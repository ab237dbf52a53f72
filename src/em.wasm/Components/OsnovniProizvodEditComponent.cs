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
            if (model == null)
            {
                builder.AddMarkupContent(0, "<p>Učitavam...</p>");
                return;
            }

            builder.OpenComponent<EditForm>(1);
            builder.AddAttribute(2, "Model", model);
            builder.AddAttribute(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SpremiAsync));
            builder.AddAttribute(4, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                form.OpenComponent<DataAnnotationsValidator>(5);
                form.CloseComponent();

                form.OpenComponent<MudCard>(6);
                form.AddAttribute(7, "Elevation", 0);
                form.AddAttribute(8, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<MudCardHeader>(9);
                    card.AddAttribute(10, "CardHeaderContent", (RenderFragment)(header =>
                    {
                        header.OpenComponent<MudText>(11);
                        header.AddAttribute(12, "Typo", Typo.h6);
                        header.AddAttribute(13, "ChildContent", (RenderFragment)(text => text.AddContent(14, model.Id == Guid.Empty ? "Novi osnovni proizvod" : "Izmjena osnovnog proizvoda")));
                        header.CloseComponent();
                    }));
                    card.CloseComponent();

                    card.OpenComponent<MudCardContent>(15);
                    card.AddAttribute(16, "ChildContent", (RenderFragment)(content =>
                    {
                        DodajTekst(content, this, "Naziv", model.Naziv, value => model.Naziv = value, () => model.Naziv);
                        DodajTekst(content, this, "Kataloški broj", model.KataloskiBroj, value => model.KataloskiBroj = value, () => model.KataloskiBroj);
                        DodajIzbor(content, this, "Jedinica mjere", jediniceMjera, model.JedinicaMjere, value => model.JedinicaMjere = value, () => model.JedinicaMjere, j => j == null ? "" : $"{j.PuniNaziv} ({j.Oznaka})");
                        DodajIzbor(content, this, "Katalog", katalozi, model.Katalog, value => model.Katalog = value, () => model.Katalog, k => k?.Naziv);
                        DodajIzbor(content, this, "Proizvođač", proizvodjaci, model.Proizvodjac, value => model.Proizvodjac = value, () => model.Proizvodjac, p => p?.Naziv);
                    }));
                    card.CloseComponent();

                    card.OpenComponent<MudCardActions>(17);
                    card.AddAttribute(18, "ChildContent", (RenderFragment)(actions => DodajGumbe(actions, this, Odustani)));
                    card.CloseComponent();
                }));
                form.CloseComponent();
            }));
            builder.CloseComponent();
        }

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

        internal static void DodajGumbe(RenderTreeBuilder builder, ComponentBase primatelj, Action odustani)
        {
            builder.OpenComponent<MudButton>(0);
            builder.AddAttribute(1, "Variant", Variant.Outlined);
            builder.AddAttribute(2, "Color", Color.Primary);
            builder.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(primatelj, odustani));
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(text => text.AddContent(5, "Odustani")));
            builder.CloseComponent();
            builder.OpenComponent<MudButton>(6);
            builder.AddAttribute(7, "ButtonType", ButtonType.Submit);
            builder.AddAttribute(8, "Variant", Variant.Filled);
            builder.AddAttribute(9, "Color", Color.Error);
            builder.AddAttribute(10, "Class", "ml-2");
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(text => text.AddContent(12, "Spremi")));
            builder.CloseComponent();
        }

        protected override async Task OnParametersSetAsync()
        {
            jediniceMjera = await JedinicaMjereStore.GetList("") ?? new();
            katalozi = await KatalogStore.GetList("") ?? new();
            proizvodjaci = await ProizvodjacStore.GetList("") ?? new();
            model = id is Guid postojeci && postojeci != Guid.Empty
                ? await OsnovniProizvodStore.GetDetailById(postojeci)
                : new OsnovniProizvodResponse { Naziv = "", KataloskiBroj = "", JedinicaMjere = null, Katalog = null, Proizvodjac = null };
        }

        private async Task SpremiAsync()
        {
            var spremljen = model.Id == Guid.Empty
                ? await OsnovniProizvodStore.CreateOsnovniProizvodAsync(model)
                : await OsnovniProizvodStore.EditDetailAsync(model);
            if (spremljen == null)
            {
                return;
            }
            if (MudDialog != null)
            {
                await OsnovniProizvodStore.GetDetailById(spremljen.Id);
                MudDialog.Close(DialogResult.Ok(spremljen.Id));
            }
            else
            {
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

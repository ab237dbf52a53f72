/*
 * Add or edit form for a product variation, built with the shared form helpers from
 * OsnovniProizvodEditComponent. Loading fills the lookup lists, fetches or creates the variation
 * and then resolves its base product. The base product is fixed when an id is known, and otherwise
 * chosen from a select. Prices, groups and tax classes are edited in separate collections keyed by
 * id. They are copied back into the model only in SpremiAsync, just before the model goes to the
 * store.
 */
using em.wasm.Models.Sifrarnici;
using em.wasm.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using static em.wasm.Components.OsnovniProizvodEditComponent;

namespace em.wasm.Components
{
    /// <summary>
    /// Forma varijacije proizvoda (proizvodId Guid.Empty: nova) s jedinicom mjere, prodajnim cijenama, grupama i poreznim razredima.
    /// </summary>
    [Authorize]
    public class ProizvodAddEditComponent : ComponentBase
    {
        [CascadingParameter] private MudDialogInstance MudDialog { get; set; }
        [Parameter] public Guid? proizvodId { get; set; }
        [Parameter] public Guid? osnovniProizvodId { get; set; }

        [Inject] private AppNavigation AppNavigation { get; set; }
        [Inject] private IProizvodStore ProizvodStore { get; set; }
        [Inject] private IOsnovniProizvodStore OsnovniProizvodStore { get; set; }
        [Inject] private IJedinicaMjereStore JedinicaMjereStore { get; set; }
        [Inject] private ICjenikStore CjenikStore { get; set; }
        [Inject] private IGrupaStore GrupaStore { get; set; }
        [Inject] private IPorezniRazredStore PorezniRazredStore { get; set; }

        private ProizvodResponse model;
        private OsnovniProizvodResponse osnovniProizvod;
        /// <summary>
        /// Loaded only when no base product id is known. When it is non-null, the base product
        /// select is shown.
        /// </summary>
        private List<OsnovniProizvodResponse> osnovniProizvodi;
        private List<JedinicaMjereResponse> jediniceMjera = new();
        private List<CjenikResponse> cjenici = new();
        private List<GrupaResponse> grupe = new();
        private List<PorezniRazredResponse> porezniRazredi = new();
        /// <summary>
        /// Price per price list id. A null entry means that list has no price, and no
        /// ProdajnaCijena is produced for it on save.
        /// </summary>
        private Dictionary<Guid, decimal?> cijene = new();
        private HashSet<Guid> odabraneGrupe = new();
        private HashSet<Guid> odabraniRazredi = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (model == null)
            {
                builder.AddMarkupContent(0, "<p>Učitavam...</p>");
                return;
            }

            // A null base product name concatenates as empty, leaving just "Nova varijacija " or
            // "Izmjena varijacije ".
            DodajFormu(builder, this, model, (model.Id == Guid.Empty ? "Nova varijacija " : "Izmjena varijacije ") + osnovniProizvod?.Naziv, SpremiAsync, RenderPolja, Odustani);
        }

        private void RenderPolja(RenderTreeBuilder builder)
        {
            if (osnovniProizvodi != null)
            {
                DodajIzbor(builder, this, "Osnovni proizvod", osnovniProizvodi, osnovniProizvod, value => osnovniProizvod = value, () => osnovniProizvod, o => o?.Naziv);
            }
            DodajTekst(builder, this, "Naziv varijacije", model.NazivProizvodaSufix, value => model.NazivProizvodaSufix = value, () => model.NazivProizvodaSufix);
            DodajTekst(builder, this, "Šifra ili barkod", model.BarcodeOrCode, value => model.BarcodeOrCode = value, () => model.BarcodeOrCode);

            builder.OpenComponent<MudNumericField<decimal>>(0);
            builder.AddAttribute(1, "Label", "Količina pakiranja (u jedinici mjere osnovnog proizvoda)");
            builder.AddAttribute(2, "Variant", Variant.Outlined);
            builder.AddAttribute(3, "Margin", Margin.Dense);
            builder.AddAttribute(4, "Class", "mt-2");
            // The cast turns the lambda into an expression tree. AddAttribute takes an object, so
            // without the cast the lambda would not become the Expression that For expects.
            builder.AddAttribute(5, "For", (System.Linq.Expressions.Expression<Func<decimal>>)(() => model.KolicinaPakiranja));
            builder.AddAttribute(6, "Value", model.KolicinaPakiranja);
            builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => model.KolicinaPakiranja = value));
            builder.CloseComponent();

            DodajIzbor(builder, this, "Jedinica mjere varijacije", jediniceMjera, model.JedinicaMjere, value => model.JedinicaMjere = value, () => model.JedinicaMjere, j => j == null ? "" : $"{j.PuniNaziv} ({j.Oznaka})");

            DodajNaslov(builder, "Prodajne cijene (MPC €)");
            foreach (var cjenik in cjenici)
            {
                builder.OpenComponent<MudNumericField<decimal?>>(10);
                builder.AddAttribute(11, "Label", cjenik.Naziv);
                builder.AddAttribute(12, "Variant", Variant.Outlined);
                builder.AddAttribute(13, "Margin", Margin.Dense);
                // A price list with no entry yet shows an empty field, because GetValueOrDefault
                // returns null for a missing key.
                builder.AddAttribute(14, "Value", cijene.GetValueOrDefault(cjenik.Id));
                // Clearing a field stores null rather than removing the key; on save, both mean no
                // price.
                builder.AddAttribute(15, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => cijene[cjenik.Id] = value));
                builder.CloseComponent();
            }

            DodajNaslov(builder, "Grupe");
            foreach (var grupa in grupe)
            {
                DodajOdabir(builder, grupa.Naziv, odabraneGrupe, grupa.Id);
            }

            DodajNaslov(builder, "Porezni razredi");
            foreach (var razred in porezniRazredi)
            {
                DodajOdabir(builder, razred.Naziv, odabraniRazredi, razred.Id);
            }
        }

        private static void DodajNaslov(RenderTreeBuilder builder, string naslov)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddAttribute(1, "Typo", Typo.subtitle1);
            builder.AddAttribute(2, "Class", "mt-4");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(4, naslov)));
            builder.CloseComponent();
        }

        private void DodajOdabir(RenderTreeBuilder builder, string naziv, HashSet<Guid> odabrani, Guid id)
        {
            builder.OpenComponent<MudCheckBox<bool>>(0);
            builder.AddAttribute(1, "Label", naziv);
            builder.AddAttribute(2, "Value", odabrani.Contains(id));
            // Checking the box adds the id to the set, and unchecking removes it. The bool
            // returned by Add or Remove is discarded.
            builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, odabran => _ = odabran ? odabrani.Add(id) : odabrani.Remove(id)));
            builder.CloseComponent();
        }

        protected override async Task OnParametersSetAsync()
        {
            jediniceMjera = await JedinicaMjereStore.GetList("") ?? new();
            cjenici = await CjenikStore.GetList("") ?? new();
            grupe = await GrupaStore.GetList("") ?? new();
            porezniRazredi = await PorezniRazredStore.GetList("") ?? new();
            // A null or empty proizvodId starts a new variation with a packaging quantity of 1 and
            // empty texts. If the store returns null, loading stops here and the form keeps
            // showing its loading text.
            model = proizvodId is Guid postojeci && postojeci != Guid.Empty
                ? await ProizvodStore.GetDetailById(postojeci)
                : new ProizvodResponse { NazivProizvodaSufix = "", BarcodeOrCode = "", KolicinaPakiranja = 1, JedinicaMjere = null };
            if (model == null)
            {
                return;
            }

            // An explicit osnovniProizvodId parameter takes precedence over the base product
            // stored on the variation. If opened with a base product's id, a new variation is
            // fixed to that product. If opened with Guid.Empty for both ids, the base product has
            // to be chosen from the list.
            var osnovniId = osnovniProizvodId is Guid zadani && zadani != Guid.Empty ? zadani : model.OsnovniProizvodId;
            if (osnovniId != Guid.Empty)
            {
                osnovniProizvod = await OsnovniProizvodStore.GetDetailById(osnovniId);
            }
            else
            {
                osnovniProizvodi = await OsnovniProizvodStore.GetList("") ?? new();
            }
            // These working copies are rebuilt from the model every time parameters are set, which
            // discards unsaved choices.
            cijene = model.ProdajneCijene.ToDictionary(c => c.Cjenik.Id, c => (decimal?)c.MpcEur);
            odabraneGrupe = model.ProizvodiGrupe.Select(g => g.Grupa.Id).ToHashSet();
            odabraniRazredi = model.PorezniRazrediProizvodi.Select(r => r.PorezniRazred.Id).ToHashSet();
        }

        private async Task SpremiAsync()
        {
            // When no base product is chosen, the id falls back to Guid.Empty and the nested
            // summary to null.
            model.OsnovniProizvodId = osnovniProizvod?.Id ?? Guid.Empty;
            model.OsnovniProizvod = osnovniProizvod == null ? null : new OsnovniProizvodSimpleResponse { Naziv = osnovniProizvod.Naziv, JedinicaMjere = osnovniProizvod.JedinicaMjere };
            // Only price lists with a value are kept. With three price lists and only one filled,
            // ProdajneCijene ends up with a single entry.
            model.ProdajneCijene = cjenici.Where(c => cijene.GetValueOrDefault(c.Id).HasValue)
                .Select(c => new ProdajnaCijenaResponse { Cjenik = c, MpcEur = cijene[c.Id].Value }).ToList();
            model.ProizvodiGrupe = grupe.Where(g => odabraneGrupe.Contains(g.Id))
                .Select(g => new ProizvodGrupaResponse { Grupa = g }).ToList();
            //Razred koji je već bio dodijeljen zadržava datum od kada vrijedi
            model.PorezniRazrediProizvodi = porezniRazredi.Where(r => odabraniRazredi.Contains(r.Id))
                .Select(r => new PorezniRazredProizvodResponse
                {
                    PorezniRazred = r,
                    VrijediOd = model.PorezniRazrediProizvodi.FirstOrDefault(p => p.PorezniRazred.Id == r.Id)?.VrijediOd ?? DateTime.Today
                }).ToList();

            // Whether to create or edit depends on whether the variation id is still Guid.Empty.
            var spremljen = model.Id == Guid.Empty
                ? await ProizvodStore.CreateProizvodAsync(model)
                : await ProizvodStore.EditDetailAsync(model);
            if (spremljen == null)
            {
                return;
            }
            // The store's detail is set to what the save returned, not to the edited model.
            ProizvodStore.detail = spremljen;
            if (MudDialog != null)
            {
                MudDialog.Close(DialogResult.Ok(spremljen.Id));
            }
            else
            {
                // On a page, the form returns to the base product's view, using the id from the
                // saved result.
                AppNavigation.NavigateTo($"osnovniproizvodi/{spremljen.OsnovniProizvodId}");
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
                // Without a base product there is no product page to return to, so cancelling goes
                // to the product list.
                AppNavigation.NavigateTo(osnovniProizvod == null ? "proizvodi" : $"osnovniproizvodi/{osnovniProizvod.Id}");
            }
        }
    }
}

/*
 * Exercises base products and their variations. Pripremi signs in and uses the app's stores to
 * create every code-list entry a variation refers to, plus one base product. Varijacija creates
 * variations directly through IProizvodStore. Tests then drive the add, detail, edit and delete
 * pages and read results back from the markup or the stores. Izaberi sets a MudSelect's value by
 * invoking ValueChanged on the component found by its label.
 */
using em.wasm.Models;
using em.wasm.Models.Sifrarnici;
using em.wasm.Services;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;

namespace em.wasm.Tests;

public class ProizvodiTests
{
    private static readonly TimeSpan cekaj = TimeSpan.FromSeconds(5);

    /// <summary>
    /// Holds the created entries as the stores returned them, ids included, for use in selects and
    /// URLs.
    /// </summary>
    private record Sifre(JedinicaMjereResponse Kg, JedinicaMjereResponse Kom, KatalogResponse Katalog, ProizvodjacResponse Proizvodjac,
        CjenikResponse Cjenik, GrupaResponse Grupa, PorezniRazredResponse Razred, OsnovniProizvodResponse Osnovni);

    /// <summary>
    /// A signed-in user with the code lists a product needs and one osnovni proizvod, made through the stores.
    /// </summary>
    private static async Task<(Aplikacija, Sifre)> Pripremi()
    {
        var aplikacija = new Aplikacija();
        await aplikacija.Prijavi();
        var s = aplikacija.Services;
        // Two units: kg for the base product and kom for variations, which gives the detail page a
        // price per kg to show.
        var kg = await s.GetRequiredService<IJedinicaMjereStore>().CreateDetailAsync(new JedinicaMjereResponse { Oznaka = "kg", PuniNaziv = "kilogram" });
        var kom = await s.GetRequiredService<IJedinicaMjereStore>().CreateDetailAsync(new JedinicaMjereResponse { Oznaka = "kom", PuniNaziv = "komad" });
        var katalog = await s.GetRequiredService<IKatalogStore>().CreateDetailAsync(new KatalogResponse { Naziv = "Jesen" });
        var proizvodjac = await s.GetRequiredService<IProizvodjacStore>().CreateDetailAsync(new ProizvodjacResponse { Naziv = "OPG Perić" });
        var osnovni = await s.GetRequiredService<IOsnovniProizvodStore>().CreateOsnovniProizvodAsync(new OsnovniProizvodResponse { Naziv = "Jabuka", JedinicaMjere = kg, Katalog = katalog, Proizvodjac = proizvodjac });
        return (aplikacija, new Sifre(kg, kom, katalog, proizvodjac,
            await s.GetRequiredService<ICjenikStore>().CreateDetailAsync(new CjenikResponse { Naziv = "Maloprodaja" }),
            await s.GetRequiredService<IGrupaStore>().CreateDetailAsync(new GrupaResponse { Naziv = "Voće" }),
            await s.GetRequiredService<IPorezniRazredStore>().CreateDetailAsync(new PorezniRazredResponse { Naziv = "Osnovna stopa" }),
            osnovni));
    }

    /// <summary>
    /// Builds a variation of 5 kom per package, priced 10 in the Maloprodaja list, in the Voće
    /// group, with the tax class valid from today. The embedded base product uses kg.
    /// </summary>
    private static Task<ProizvodResponse> Varijacija(Aplikacija aplikacija, Sifre sifre, string naziv) =>
        aplikacija.Services.GetRequiredService<IProizvodStore>().CreateProizvodAsync(new ProizvodResponse
        {
            OsnovniProizvodId = sifre.Osnovni.Id,
            OsnovniProizvod = new OsnovniProizvodSimpleResponse { Naziv = sifre.Osnovni.Naziv, JedinicaMjere = sifre.Kg },
            NazivProizvodaSufix = naziv,
            KolicinaPakiranja = 5,
            JedinicaMjere = sifre.Kom,
            ProdajneCijene = new() { new ProdajnaCijenaResponse { Cjenik = sifre.Cjenik, MpcEur = 10 } },
            ProizvodiGrupe = new() { new ProizvodGrupaResponse { Grupa = sifre.Grupa } },
            PorezniRazrediProizvodi = new() { new PorezniRazredProizvodResponse { PorezniRazred = sifre.Razred, VrijediOd = DateTime.Today } },
        });

    private static async Task Izaberi<T>(IRenderedComponent<App> app, string oznaka, T vrijednost)
    {
        // Single throws unless exactly one MudSelect<T> has that label, so T must match the
        // select's item type.
        var izbor = app.FindComponents<MudSelect<T>>().Single(s => s.Instance.Label == oznaka);
        // Invoking ValueChanged through the renderer's dispatcher stands in for choosing an option
        // from the dropdown.
        await izbor.InvokeAsync(() => izbor.Instance.ValueChanged.InvokeAsync(vrijednost));
    }

    private static void Spremi(IRenderedComponent<App> app) => app.FindAll("button").Last(b => b.TextContent.Contains("Spremi")).Click();

    [Fact]
    public async Task OsnovniProizvodSeSpremaIPretrazujeUListi()
    {
        var (aplikacija, sifre) = await Pripremi();
        await using var _ = aplikacija;
        var app = aplikacija.Otvori("/osnovniproizvodiadd");
        app.WaitForAssertion(() => app.Find("form input"), cekaj);
        // Saving the empty form must show the unit-of-measure message and not save.
        Spremi(app);
        app.WaitForAssertion(() => Assert.Contains("Izaberite jedinicu mjere.", app.Markup), cekaj);

        app.Find("form input").Change("Kruška");
        await Izaberi(app, "Jedinica mjere", sifre.Kg);
        await Izaberi(app, "Katalog", sifre.Katalog);
        await Izaberi(app, "Proizvođač", sifre.Proizvodjac);
        Spremi(app);
        // A successful save redirects to the new item's detail page, whose last segment is a
        // 36-character GUID.
        app.WaitForAssertion(() => Assert.Matches("/osnovniproizvodi/[0-9a-f-]{36}$", aplikacija.Navigacija.Uri), cekaj);
        app.WaitForAssertion(() => Assert.Contains("OPG Perić", app.Markup), cekaj);

        aplikacija.Navigacija.NavigateTo("/osnovniproizvodi");
        // Two rows: Jabuka from Pripremi and the new Kruška.
        app.WaitForAssertion(() => Assert.Equal(2, app.FindAll("tbody tr").Count), cekaj);
        var trazi = app.Find(".mud-table-toolbar input");
        // The search runs on Enter key-up; the prefix "Kruš" leaves only the new row.
        trazi.Input("Kruš");
        trazi.KeyUp("Enter");
        app.WaitForAssertion(() => Assert.Single(app.FindAll("tbody tr")), cekaj);
        Assert.Contains("Kruška", app.Find("tbody").TextContent);
    }

    [Fact]
    public async Task DetaljPrikazujeVarijacijeIMijenjaSeUDijalogu()
    {
        var (aplikacija, sifre) = await Pripremi();
        await using var _ = aplikacija;
        await Varijacija(aplikacija, sifre, "Kutija");
        await Varijacija(aplikacija, sifre, "Rinfuza");
        var app = aplikacija.Otvori($"/osnovniproizvodi/{sifre.Osnovni.Id}");
        // Variation names on the detail page are the base name plus the suffix, e.g. "Jabuka" +
        // "Rinfuza".
        app.WaitForAssertion(() => Assert.Contains("Jabuka Rinfuza", app.Markup), cekaj);
        Assert.Contains("Jabuka Kutija", app.Markup);

        app.WaitForAssertion(() => Assert.Equal("Jabuka", app.Find("h5.mud-secondary-text").TextContent), cekaj);
        // The header action opens an edit dialog; saving it closes the dialog, and the heading
        // then shows the new name.
        app.Find(".mud-card-header-actions button").Click();
        app.WaitForAssertion(() => app.Find(".mud-dialog form input").Change("Zelena jabuka"), cekaj);
        app.FindAll(".mud-dialog button").Single(b => b.TextContent.Contains("Spremi")).Click();
        app.WaitForAssertion(() => Assert.Empty(app.FindAll(".mud-dialog")), cekaj);
        app.WaitForAssertion(() => Assert.Equal("Zelena jabuka", app.Find("h5.mud-secondary-text").TextContent), cekaj);
    }

    [Fact]
    public async Task NovaVarijacijaNosiCijeneGrupeIPoreze()
    {
        var (aplikacija, sifre) = await Pripremi();
        await using var _ = aplikacija;
        // Guid.Empty as the variation id opens the page in create mode for this base product.
        var app = aplikacija.Otvori($"/proizvodaddeditpage/osnovniproizvod/{sifre.Osnovni.Id}/proizvod/{Guid.Empty}");
        app.WaitForAssertion(() => Assert.Contains("Nova varijacija Jabuka", app.Markup), cekaj);
        Spremi(app);
        app.WaitForAssertion(() => Assert.Contains("Upišite naziv varijacije.", app.Markup), cekaj);

        app.FindAll("form input")[0].Change("Kutija 5 kg");
        // The quantity field is found as a MudNumericField<decimal>. The price fields are decimal?
        // and are picked by their price-list label.
        var kolicina = app.FindComponent<MudNumericField<decimal>>().Find("input");
        kolicina.Change("5");
        await Izaberi(app, "Jedinica mjere varijacije", sifre.Kom);
        app.FindComponents<MudNumericField<decimal?>>().Single(c => c.Instance.Label == "Maloprodaja").Find("input").Change("12");
        // Ticks every checkbox, which should select the one group and the one tax class that
        // Pripremi created.
        foreach (var odabir in app.FindAll("input[type=checkbox]"))
        {
            odabir.Change(true);
        }
        Spremi(app);

        app.WaitForAssertion(() => Assert.EndsWith($"/osnovniproizvodi/{sifre.Osnovni.Id}", aplikacija.Navigacija.Uri), cekaj);
        var store = aplikacija.Services.GetRequiredService<IProizvodStore>();
        // Reloads the list filtered by ParentId, so store.list holds only this base product's
        // variations; exactly one is expected.
        await store.GetPagingList(new PagingParameters { ParentId = sifre.Osnovni.Id });
        var varijacija = Assert.Single(store.list);
        Assert.Equal(("Kutija 5 kg", 5m, "kom", "Jabuka"), (varijacija.NazivProizvodaSufix, varijacija.KolicinaPakiranja, varijacija.JedinicaMjere.Oznaka, varijacija.OsnovniProizvod.Naziv));
        Assert.Equal(12m, Assert.Single(varijacija.ProdajneCijene).MpcEur);
        Assert.Equal("Voće", Assert.Single(varijacija.ProizvodiGrupe).Grupa.Naziv);
        Assert.Equal("Osnovna stopa", Assert.Single(varijacija.PorezniRazrediProizvodi).PorezniRazred.Naziv);
    }

    [Fact]
    public async Task DetaljVarijacijeUPlocicamaIUTabovima()
    {
        var (aplikacija, sifre) = await Pripremi();
        await using var _ = aplikacija;
        await Varijacija(aplikacija, sifre, "Kutija");
        var app = aplikacija.Otvori($"/osnovniproizvodi/{sifre.Osnovni.Id}");
        app.WaitForAssertion(() => app.FindAll("tbody tr").Single(r => r.TextContent.Contains("Jabuka Kutija")).Click(), cekaj);

        // Price per base unit is derived from the package: 10 € for 5 kom, with the base product
        // in kg, gives 10 / 5 = 2 € per 1 kg. Commas are replaced so the check holds whatever
        // decimal separator the culture uses.
        app.WaitForAssertion(() => Assert.Contains("U 1 kom (komad) varijacije proizvoda '<b>Jabuka Kutija</b>'", app.Markup), cekaj);
        Assert.Contains("(2€ za 1 kg)", app.Markup.Replace(",", "."));
        Assert.Contains("Voće", app.Markup);
        Assert.Contains("Osnovna stopa", app.Markup);

        // The button in the flex row switches the detail from tiles to tabs.
        app.Find(".d-flex.flex-row button").Click();
        app.WaitForAssertion(() => Assert.Equal(new[] { "Cijene", "Grupe", "Mjere", "Porezi", "Ostalo" }, app.FindAll(".mud-tab").Select(t => t.TextContent.Trim())), cekaj);
    }

    [Fact]
    public async Task BrisanjeVarijacije()
    {
        var (aplikacija, sifre) = await Pripremi();
        await using var _ = aplikacija;
        await Varijacija(aplikacija, sifre, "Kutija");
        await Varijacija(aplikacija, sifre, "Rinfuza");
        var app = aplikacija.Otvori($"/osnovniproizvodi/{sifre.Osnovni.Id}");
        app.WaitForAssertion(() => app.FindAll("tbody tr").Single(r => r.TextContent.Contains("Jabuka Kutija")).Click(), cekaj);
        app.WaitForAssertion(() => Assert.Contains("<b>Jabuka Kutija</b>", app.Markup), cekaj);
        app.Find(".d-flex.flex-row button").Click();
        app.WaitForAssertion(() => app.FindAll(".mud-tab").Single(t => t.TextContent.Contains("Ostalo")).Click(), cekaj);
        // Deletion is reached through the Ostalo tab. Afterwards the detail view shows its no-data
        // text and the deleted row is gone from the table.
        app.WaitForAssertion(() => app.FindAll("button").Single(b => b.TextContent == "OBRIŠI OVAJ PROIZVOD").Click(), cekaj);

        app.WaitForAssertion(() => Assert.Contains("nema podataka ili izvor nije izabran", app.Markup), cekaj);
        Assert.DoesNotContain("Jabuka Kutija", app.Find("tbody").TextContent);
        // The global product list then holds only the remaining variation.
        aplikacija.Navigacija.NavigateTo("/proizvodi");
        app.WaitForAssertion(() => Assert.Equal("Jabuka Rinfuza", app.Find("tbody td").TextContent.Trim()), cekaj);
        Assert.Single(app.FindAll("tbody tr"));
    }
}

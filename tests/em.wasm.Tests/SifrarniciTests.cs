/*
 * Runs the same add, list, search, edit and error checks over each code-list page as a signed-in
 * user. Unesi fills a form generically: the first editable input gets the name and every other
 * editable one gets "25", then it presses the first Spremi button. Other tests check
 * required-field validation in the form and in the API, and error pages for unknown ids. One
 * checks that a list component keeps its pager when it is rendered again.
 */
using em.wasm.Components;
using em.wasm.Models.Sifrarnici;
using em.wasm.Services;
using Microsoft.Extensions.DependencyInjection;

namespace em.wasm.Tests;

public class SifrarniciTests
{
    private static readonly TimeSpan cekaj = TimeSpan.FromSeconds(5);

    /// <summary>
    /// The caller owns the returned Aplikacija and must dispose it.
    /// </summary>
    private static async Task<(Aplikacija, IRenderedComponent<App>)> PrijavljenNa(string adresa)
    {
        var aplikacija = new Aplikacija();
        await aplikacija.Prijavi();
        return (aplikacija, aplikacija.Otvori(adresa));
    }

    private static void Unesi(IRenderedComponent<App> app, string naziv)
    {
        app.WaitForAssertion(() => app.Find("form input"), cekaj);
        // Readonly and hidden inputs are skipped, so the name lands in the first field the user
        // can edit.
        var polja = app.FindAll("form input:not([readonly]):not([type=hidden])");
        // Example: with three editable fields, they get naziv, "25" and "25".
        foreach (var (polje, vrijednost) in polja.Select((p, i) => (p, i == 0 ? naziv : "25")))
        {
            // Both events are raised, so the value reaches bindings that update on input and those
            // that update on change.
            polje.Input(vrijednost);
            polje.Change(vrijednost);
        }
        app.FindAll("button").First(b => b.TextContent.Contains("Spremi")).Click();
    }

    [Theory]
    [InlineData("katalozi", "kataloziaddedit")]
    [InlineData("cjenici", "cjeniciaddedit")]
    [InlineData("grupe", "grupeaddedit")]
    [InlineData("jedinicemjera", "jedinicemjeraaddedit")]
    [InlineData("statusiproizvoda", "statusiproizvodaaddedit")]
    [InlineData("poreznirazredi", "poreznirazrediaddedit")]
    [InlineData("poreznestope", "poreznestopeaddedit")]
    [InlineData("proizvodjaci", "proizvodjaciaddedit")]
    public async Task DodaneStavkeSuUListiIPretrazi(string lista, string dodavanje)
    {
        // Each InlineData pair is a list route and its add route; saving on the add page returns
        // to the list.
        var (aplikacija, app) = await PrijavljenNa("/" + dodavanje);
        await using var _ = aplikacija;
        foreach (var naziv in new[] { "Alfa " + lista, "Beta " + lista })
        {
            // Navigates again before each entry, because after a save the app is on the list page.
            aplikacija.Navigacija.NavigateTo("/" + dodavanje);
            Unesi(app, naziv);
            app.WaitForAssertion(() => Assert.EndsWith("/" + lista, aplikacija.Navigacija.Uri), cekaj);
            app.WaitForAssertion(() => Assert.Contains(naziv, app.Find("tbody").TextContent), cekaj);
        }
        Assert.Equal(2, app.FindAll("tbody tr").Count);

        var trazi = app.Find(".mud-table-toolbar input");
        trazi.Input("Beta");
        trazi.KeyUp("Enter");
        // Searching "Beta" must leave only the second entry.
        app.WaitForAssertion(() => Assert.Single(app.FindAll("tbody tr")), cekaj);
        Assert.Contains("Beta " + lista, app.Find("tbody").TextContent);
    }

    [Fact]
    public async Task PraznoObaveznoPoljeNeSprema()
    {
        var (aplikacija, app) = await PrijavljenNa("/kataloziaddedit");
        await using var _ = aplikacija;
        // An empty name must show the validation message and keep the page on the add form.
        Unesi(app, "");

        app.WaitForAssertion(() => Assert.Contains("Upišite naziv.", app.Markup), cekaj);
        Assert.EndsWith("/kataloziaddedit", aplikacija.Navigacija.Uri);

        // API odbija i ono što bi prošlo mimo forme; store javlja njegovu grešku.
        var store = aplikacija.Services.GetRequiredService<IKatalogStore>();
        // The store returns null for the rejected catalogue, and the reloaded list afterwards
        // stays empty.
        Assert.Null(await store.CreateDetailAsync(new KatalogResponse { Oznaka = "K1" }));
        Assert.Contains("Polje Naziv je obavezno.", aplikacija.Services.GetRequiredService<IMessagingService>().Messages.ToArray().Select(p => p.Message));
        await store.GetPagingList(new em.wasm.Models.PagingParameters());
        Assert.Empty(store.list);
    }

    [Fact]
    public async Task NepostojecaStavkaJavljaGreskuUmjestoUcitavanja()
    {
        var (aplikacija, app) = await PrijavljenNa("/");
        await using var _ = aplikacija;
        foreach (var dodavanje in new[] { "kataloziaddedit", "cjeniciaddedit", "grupeaddedit", "jedinicemjeraaddedit", "statusiproizvodaaddedit", "poreznirazrediaddedit", "poreznestopeaddedit", "proizvodjaciaddedit", "medijiaddedit" })
        {
            // A random GUID matches no item, so every add/edit page must show its error text and
            // not stay on the loading text.
            aplikacija.Navigacija.NavigateTo($"/{dodavanje}/{Guid.NewGuid()}");
            app.WaitForAssertion(() => Assert.Contains("Žao nam je! Došlo je do greške", app.Markup), cekaj);
            Assert.DoesNotContain("Učitavam", app.Markup);
        }
    }

    [Fact]
    public async Task IzmjenaSeVidiUListiADetaljiOtvarajuStavku()
    {
        var (aplikacija, app) = await PrijavljenNa("/katalozi");
        await using var _ = aplikacija;
        var katalog = await aplikacija.Services.GetRequiredService<IKatalogStore>().CreateDetailAsync(new KatalogResponse { Naziv = "Jesen", Oznaka = "J" });

        aplikacija.Navigacija.NavigateTo($"/kataloziaddedit/{katalog.Id}");
        // The form is filled from the existing item before editing; its first input holds the
        // name.
        app.WaitForAssertion(() => Assert.Equal("Jesen", app.Find("form input").GetAttribute("value")), cekaj);
        app.Find("form input").Input("Zima");
        app.FindAll("button").First(b => b.TextContent.Contains("Spremi")).Click();

        app.WaitForAssertion(() => Assert.Contains("Zima", app.Find("tbody").TextContent), cekaj);
        Assert.Contains("Podatak je spremljen.", app.Markup);
        // The Detalji icon in the row opens the item's detail route.
        app.FindAll("tbody svg").Single(s => s.TextContent == "Detalji").Click();
        app.WaitForAssertion(() => Assert.EndsWith($"/katalozi/{katalog.Id}", aplikacija.Navigacija.Uri), cekaj);
        app.WaitForAssertion(() => Assert.Contains("Izmjena kataloga", app.Markup), cekaj);
    }

    [Fact]
    public async Task StraniceListe()
    {
        var (aplikacija, app) = await PrijavljenNa("/");
        await using var _ = aplikacija;
        var store = aplikacija.Services.GetRequiredService<IJedinicaMjereStore>();
        foreach (var oznaka in new[] { "kg", "l", "m" })
        {
            await store.CreateDetailAsync(new JedinicaMjereResponse { Oznaka = oznaka, PuniNaziv = "Jedinica " + oznaka });
        }
        // Clears the store's cached state so the list loads from the API. At page size 2, three
        // units make two pages, with two rows on the first.
        store.CleanStoreVariables();
        var lista = aplikacija.Render<JediniceMjeraListComponent>(p => p.Add(c => c.PageSize, 2));

        lista.WaitForAssertion(() => Assert.Equal(2, lista.FindAll("tbody tr").Count), cekaj);

        // Odlazak na formu za dodavanje i povratak: lista dolazi iz storea, a pager ostaje.
        await aplikacija.DisposeComponentsAsync();
        // Disposal removed everything rendered so far, so a MudPopoverProvider is rendered again
        // alongside the list.
        aplikacija.Render<MudBlazor.MudPopoverProvider>();
        lista = aplikacija.Render<JediniceMjeraListComponent>(p => p.Add(c => c.PageSize, 2));
        Assert.Equal(2, lista.FindAll("tbody tr").Count);
        // Page 2 holds only the third unit, m: three items at two per page.
        lista.FindAll(".mud-fab").Single(f => f.TextContent == "2").Click();
        lista.WaitForAssertion(() => Assert.Single(lista.FindAll("tbody tr")), cekaj);
        Assert.Contains("Jedinica m", lista.Find("tbody").TextContent);
    }
}

/*
 * Uploads files through the media page's InputFile as a signed-in user. Checks the listing, the
 * bytes stored on the stub server, and deletion with confirmation. Uploadaj returns its Aplikacija
 * undisposed; each test takes it over with an await using discard.
 */
using em.wasm.Services;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;

namespace em.wasm.Tests;

public class MedijiTests
{
    private static readonly TimeSpan cekaj = TimeSpan.FromSeconds(5);

    /// <summary>
    /// The caller must dispose the returned Aplikacija. The method returns only once the table has
    /// one row per uploaded file.
    /// </summary>
    private static async Task<(Aplikacija, IRenderedComponent<App>)> Uploadaj(params InputFileContent[] datoteke)
    {
        var aplikacija = new Aplikacija();
        await aplikacija.Prijavi();
        var app = aplikacija.Otvori("/mediji");
        app.WaitForAssertion(() => app.FindComponent<InputFile>(), cekaj);
        app.FindComponent<InputFile>().UploadFiles(datoteke);
        app.WaitForAssertion(() => Assert.Equal(datoteke.Length, app.FindAll("tbody tr").Count), cekaj);
        return (aplikacija, app);
    }

    [Fact]
    public async Task UploadaneDatotekeSuSpremljeneIUListi()
    {
        var png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg==");
        var (aplikacija, app) = await Uploadaj(
            InputFileContent.CreateFromBinary(png, "slika.png", contentType: "image/png"),
            InputFileContent.CreateFromText("%PDF-1.1", "dokument.pdf", contentType: "application/pdf"));
        await using var _ = aplikacija;

        // Both chips must report "(spremljeno)", showing each upload reached the stub.
        app.WaitForAssertion(() => Assert.Equal(2, app.FindAll(".mud-chip").Count(c => c.TextContent.Contains("(spremljeno)"))), cekaj);
        Assert.Contains("slika.png", app.Find("tbody").TextContent);
        // The image src is an absolute URL on the stub, so a plain HttpClient fetch must return
        // exactly the uploaded bytes.
        var slika = app.Find("tbody img[src^='http']").GetAttribute("src");
        Assert.Equal(png, await new HttpClient().GetByteArrayAsync(slika));
        Assert.Single(app.FindAll("tbody svg"), s => s.TextContent == "Pogledaj PDF");
    }

    [Fact]
    public async Task BrisanjeTraziPotvrduIBriseDatoteku()
    {
        var (aplikacija, app) = await Uploadaj(InputFileContent.CreateFromText("sadržaj", "tekst.txt", contentType: "text/plain"));
        await using var _ = aplikacija;
        // SecretFileName from the store's list is the key under which the stub keeps the file.
        var kljuc = aplikacija.Services.GetRequiredService<IMedijStore>().list.Single().SecretFileName;
        Assert.True(aplikacija.Stanje.Datoteke.ContainsKey(kljuc));

        app.FindAll("tbody svg").Single(s => s.TextContent == "Briši").Click();
        // Cancelling first must close the dialog and keep the row. Only confirming with Obriši
        // removes both the row and the stub's file.
        app.WaitForAssertion(() => app.FindAll(".mud-dialog button").Single(b => b.TextContent.Contains("Odustani")).Click(), cekaj);
        app.WaitForAssertion(() => Assert.Empty(app.FindAll(".mud-dialog")), cekaj);
        Assert.Single(app.FindAll("tbody tr"));

        app.FindAll("tbody svg").Single(s => s.TextContent == "Briši").Click();
        app.WaitForAssertion(() => app.FindAll(".mud-dialog button").Single(b => b.TextContent.Contains("Obriši")).Click(), cekaj);
        app.WaitForAssertion(() => Assert.Empty(app.FindAll("tbody tr")), cekaj);
        Assert.False(aplikacija.Stanje.Datoteke.ContainsKey(kljuc));
    }
}

/*
 * Checks the app shell. An anonymous user sent to the root lands on the home page with a link to
 * /Login. After sign-in, the layout shows posted messages and menu links that the login page
 * lacks.
 */
namespace em.wasm.Tests;

public class StartTests
{
    [Fact]
    public async Task NeprijavljeniKorisnikJeNaPocetnojStranici()
    {
        await using var aplikacija = new Aplikacija();
        var app = aplikacija.Otvori("/");

        app.WaitForAssertion(() => Assert.EndsWith("/homepage/index", aplikacija.Navigacija.Uri));
        app.WaitForAssertion(() => Assert.Contains("Što je e-mozak?", app.Markup));
        Assert.Contains("href=\"/Login\"", app.Markup);
    }

    [Fact]
    public async Task LayoutiPrikazujuIzbornikPorukeIPrijavu()
    {
        await using var aplikacija = new Aplikacija();
        var app = aplikacija.Otvori("/Login");
        app.WaitForAssertion(() => Assert.Contains("Korisničko ime", app.Markup));
        // Before sign-in, the login layout has no code-list menu link.
        Assert.DoesNotContain("href=\"katalozi\"", app.Markup);

        await aplikacija.Prijavi();
        aplikacija.Navigacija.NavigateTo("/");
        await aplikacija.Services.GetService<em.wasm.Services.IMessagingService>().Add("Poruka za korisnika");
        app.WaitForAssertion(() => Assert.Contains("Poruka za korisnika", app.Markup));
        // Menu entries are matched as relative hrefs, with no leading slash, including Logout.
        foreach (var lista in new[] { "osnovniproizvodi", "proizvodi", "katalozi", "cjenici", "grupe", "jedinicemjera", "statusiproizvoda", "poreznirazredi", "poreznestope", "proizvodjaci", "mediji", "Logout" })
        {
            Assert.Contains($"href=\"{lista}\"", app.Markup);
        }
    }
}

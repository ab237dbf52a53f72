/*
 * Drives the sign-in, registration, invite, logout and token-refresh flows end to end against the
 * stub server, with a new Aplikacija in each test. Assertions poll with WaitForAssertion up to a
 * shared five-second limit, because pages update after asynchronous HTTP calls. Signed-in state is
 * read back from the app's AuthenticationStateProvider. Side effects such as stored invites and
 * sent links are checked in the stub's state.
 */
using System.Security.Claims;
using em.wasm.Auth;
using em.wasm.Pages.Auth;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace em.wasm.Tests;

public class AuthTests
{
    private static readonly TimeSpan cekaj = TimeSpan.FromSeconds(5);

    /// <summary>
    /// Reads the current principal from the app's own auth-state provider; when no one is signed
    /// in, Identity.IsAuthenticated is false, which the negative tests check.
    /// </summary>
    private static async Task<ClaimsPrincipal> Korisnik(Aplikacija aplikacija) =>
        (await aplikacija.Services.GetRequiredService<AuthenticationStateProvider>().GetAuthenticationStateAsync()).User;

    private static void Prijava(IRenderedComponent<App> app, string username, string password)
    {
        // Waits until the login form shows its two inputs, which the next lines fill by position:
        // username, then password.
        app.WaitForAssertion(() => Assert.Equal(2, app.FindAll("form input").Count), cekaj);
        app.FindAll("form input")[0].Change(username);
        app.FindAll("form input")[1].Change(password);
        // The page's reCAPTCHA callback is called directly to supply a token, because the widget's
        // JS does not run here.
        app.FindComponent<LoginPage>().Instance.CallbackOnSuccess("recaptcha-token");
        app.Find("form").Submit();
    }

    [Fact]
    public async Task ZahtjevZaRegistracijuSaljeLinkIliJavljaGresku()
    {
        await using var aplikacija = new Aplikacija();
        var app = aplikacija.Otvori("/auth/inviteme");
        app.WaitForAssertion(() => app.Find("form input"), cekaj);
        app.FindComponent<InviteMePage>().Instance.CallbackOnSuccess("recaptcha-token");

        // Submitting with the field empty must show the required-address message and send no
        // invite.
        app.Find("form").Submit();
        app.WaitForAssertion(() => Assert.Contains("Upišite e-mail adresu.", app.Markup), cekaj);

        // A fresh address each run, since invites pile up in the shared stub state.
        var kontakt = Guid.NewGuid().ToString("N") + "@primjer.hr";
        app.Find("form input").Change(kontakt);
        app.FindComponent<InviteMePage>().Instance.CallbackOnSuccess("recaptcha-token");
        app.Find("form").Submit();
        app.WaitForAssertion(() => Assert.Contains($"Na adresu : {kontakt} smo Vam poslali poruku", app.Markup), cekaj);
        // Pozivi maps an invite id to its address; the sent link must start with the registration
        // URL built on the configured wasm address.
        Assert.Contains(aplikacija.Stanje.Pozivi, p => p.Value == kontakt);
        Assert.Contains(aplikacija.Stanje.PoslaniLinkovi, l => l.StartsWith("http://localhost/auth/registration?pid="));
    }

    [Fact]
    public async Task RegistracijaNovogKorisnikaPaDrugeTvrtke()
    {
        await using var aplikacija = new Aplikacija();
        var username = "novi" + Guid.NewGuid().ToString("N")[..6];
        // Both passes use the same username. The second invite link adds eu=1 and registers a
        // second company for the existing user. The end of the test expects one user with both
        // companies, in order.
        foreach (var (tvrtka, adresa) in new[] { ("Prva d.o.o.", "/auth/registration?pid=p1" + username), ("Druga d.o.o.", "/auth/registration?pid=p2" + username + "&eu=1") })
        {
            // Seeds the invite the page looks up: the pid value between "pid=" and an optional '&'
            // is mapped to an e-mail, e.g. "p2novi1a2b3c" from the second address.
            aplikacija.Stanje.Pozivi[adresa.Split("pid=")[1].Split('&')[0]] = username + "@primjer.hr";
            var app = aplikacija.Otvori(adresa);
            // The registration form has six inputs, filled by position with the six values in
            // polja.
            app.WaitForAssertion(() => Assert.Equal(6, app.FindAll("form input").Count), cekaj);
            var polja = new[] { "Pero", "Perić", username, "tajna", tvrtka, "12345678901" };
            for (var i = 0; i < polja.Length; i++)
            {
                app.FindAll("form input")[i].Change(polja[i]);
            }
            app.Find("form").Submit();
            app.WaitForAssertion(() => Assert.EndsWith("/homepage/index", aplikacija.Navigacija.Uri), cekaj);
        }
        Assert.Contains("Uspješna registracija.", aplikacija.Services.GetRequiredService<em.wasm.Services.IMessagingService>().Messages.ToArray().Select(p => p.Message));
        // The stub must hold exactly one user with this username, whatever else earlier tests
        // added.
        var korisnik = Assert.Single(aplikacija.Stanje.Korisnici, k => k.Username == username);
        Assert.Equal(new[] { "Prva d.o.o.", "Druga d.o.o." }, korisnik.Tvrtke.Select(t => t.CompanyName));
    }

    [Fact]
    public async Task PrijavaKorisnikaJedneTvrtkeOtvaraPocetnu()
    {
        await using var aplikacija = new Aplikacija();
        var korisnik = aplikacija.NoviKorisnik("Tvrtka d.o.o.");
        var app = aplikacija.Otvori("/Login");
        Prijava(app, korisnik.Username, korisnik.Password);

        // A one-company user is signed in straight away, lands on the root URL, and gets the
        // username as the sub claim.
        app.WaitForAssertion(() => Assert.Contains("Rashod roba", app.Markup), cekaj);
        Assert.Equal("http://localhost/", aplikacija.Navigacija.Uri);
        Assert.Equal(korisnik.Username, (await Korisnik(aplikacija)).FindFirst("sub")?.Value);
    }

    [Fact]
    public async Task PrijavaKorisnikaViseTvrtkiTraziIzborTvrtke()
    {
        await using var aplikacija = new Aplikacija();
        var korisnik = aplikacija.NoviKorisnik("Prva d.o.o.", "Druga d.o.o.");
        var app = aplikacija.Otvori("/Login");
        Prijava(app, korisnik.Username, korisnik.Password);

        // With two companies, sign-in stops at a table with one row per company and the user is
        // not yet authenticated. Clicking a row finishes sign-in, with that company's AppCompanyId
        // as the company claim.
        app.WaitForAssertion(() => Assert.Equal(2, app.FindAll("tbody tr").Count), cekaj);
        Assert.Contains("Izaberite tvrtku", app.Markup);
        Assert.False((await Korisnik(aplikacija)).Identity.IsAuthenticated);
        app.FindAll("tbody tr").Single(r => r.TextContent.Contains("Druga d.o.o.")).Click();

        app.WaitForAssertion(() => Assert.Equal("http://localhost/", aplikacija.Navigacija.Uri), cekaj);
        Assert.Equal(korisnik.Tvrtke[1].AppCompanyId, (await Korisnik(aplikacija)).FindFirst("company")?.Value);
    }

    [Fact]
    public async Task PogresnaLozinkaJavljaGreskuIResetiraReCaptchu()
    {
        await using var aplikacija = new Aplikacija();
        var korisnik = aplikacija.NoviKorisnik("Tvrtka d.o.o.");
        var app = aplikacija.Otvori("/Login");
        Prijava(app, korisnik.Username, "kriva");

        app.WaitForAssertion(() => Assert.Contains("Pogrešno korisničko ime ili lozinka.", app.Markup), cekaj);
        // A failed login must call the resetCaptcha JS function, recorded by bUnit's JS interop,
        // and must leave the user on /Login.
        app.WaitForAssertion(() => aplikacija.JSInterop.VerifyInvoke("resetCaptcha"), cekaj);
        Assert.False((await Korisnik(aplikacija)).Identity.IsAuthenticated);
        Assert.EndsWith("/Login", aplikacija.Navigacija.Uri);
    }

    [Fact]
    public async Task OdjavaBriseTokenIZatvaraStranice()
    {
        await using var aplikacija = new Aplikacija();
        await aplikacija.Prijavi();
        // Opening the profile first shows the protected page is reachable while signed in, so the
        // later not-authorized message comes from the logout.
        var app = aplikacija.Otvori("/mojprofil");
        app.WaitForAssertion(() => Assert.Contains("Moj profil", app.Markup), cekaj);

        aplikacija.Navigacija.NavigateTo("/Logout");
        app.WaitForAssertion(() => Assert.EndsWith("/homepage/index", aplikacija.Navigacija.Uri), cekaj);
        // After logout the stored token is gone, and the same protected page shows the
        // not-authorized message.
        Assert.Null(await aplikacija.Services.GetRequiredService<TokenService>().GetToken());
        aplikacija.Navigacija.NavigateTo("/mojprofil");
        app.WaitForAssertion(() => Assert.Contains("Niste autorizirani.", app.Markup), cekaj);
    }

    [Fact]
    public async Task ZahtjevSifrarnikaNosiTokenKojiSeObnavljaPrijeIsteka()
    {
        await using var aplikacija = new Aplikacija();
        // Only this sign-in gets a two-minute token. The finally block restores one hour even if
        // sign-in throws, so later tests on the shared stub are unaffected.
        aplikacija.Stanje.Tokeni.Trajanje = TimeSpan.FromMinutes(2);
        try
        {
            await aplikacija.Prijavi();
        }
        finally
        {
            aplikacija.Stanje.Tokeni.Trajanje = TimeSpan.FromHours(1);
        }
        var tokenService = aplikacija.Services.GetRequiredService<TokenService>();
        var stari = await tokenService.GetToken();

        // Any code-list request goes through the token handling. The token expires within two
        // minutes, so this request is expected to renew it without posting an error message.
        await aplikacija.Services.GetRequiredService<em.wasm.Services.IKatalogStore>().GetPagingList(new em.wasm.Models.PagingParameters());

        Assert.Empty(aplikacija.Services.GetRequiredService<em.wasm.Services.IMessagingService>().Messages);
        Assert.NotEqual(stari, await tokenService.GetToken());
        // The new token's expiry, parsed from its claims, must be over 30 minutes away. That means
        // it was issued with the restored one-hour lifetime, not another two-minute one.
        Assert.True(TokenService.Istek(TokenService.ParseClaims(await tokenService.GetToken())) > DateTimeOffset.UtcNow.AddMinutes(30));
    }
}

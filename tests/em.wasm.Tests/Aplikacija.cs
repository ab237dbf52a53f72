/*
 * Builds a bUnit context with the app's real service registrations, pointed at one stub server
 * shared by the whole test process. The server starts the first time a context is built, on a free
 * loopback port. Its state object is handed to every context, so tests can seed users and inspect
 * invites, files and tokens. The helpers render the whole App at a URL, add users to the stub, and
 * sign a user in through the real sign-in call and ILoginService.
 */
using System.Net.Http.Json;
using em.stubs;
using em.wasm;
using em.wasm.Auth;
using em.wasm.Models.Auth;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace em.wasm.Tests;

/// <summary>
/// The app's services, registered as Program does, against the stub server on a loopback port.
/// </summary>
public class Aplikacija : BunitContext
{
    /// <summary>
    /// Lazy starts the stub server once per process. Every later Aplikacija reuses the same URL and
    /// StubStanje, so state added by one test is still there for the next.
    /// </summary>
    private static readonly Lazy<Task<(string Url, StubStanje Stanje)>> server = new(async () =>
    {
        // Port 0 lets the OS pick a free port; the actual address is read from app.Urls after
        // StartAsync.
        var app = StubServer.Create(new[] { "--urls", "http://127.0.0.1:0" });
        await app.StartAsync();
        return (app.Urls.First(), app.Services.GetRequiredService<StubStanje>());
    });

    public StubStanje Stanje { get; }
    public string StubUrl { get; }

    public Aplikacija()
    {
        (StubUrl, Stanje) = server.Value.GetAwaiter().GetResult();
        // Loose mode makes JS interop calls that were not set up return defaults instead of
        // failing the render.
        JSInterop.Mode = JSRuntimeMode.Loose;
        var config = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
        {
            ["Url:ApiSifrarniciAddress"] = StubUrl,
            ["Url:ApiStorageAddress"] = StubUrl,
            ["Url:ApiAuthAddress"] = StubUrl,
            ["Url:ApiWasmAddress"] = "http://localhost/",
        }).Build();
        Services.AddSingleton<IConfiguration>(config);
        // Existing registrations of these services are removed first, so the app's own ones, added
        // by RegistrirajServise, are the ones resolved.
        Services.RemoveAll<IAuthorizationService>();
        Services.RemoveAll<IAuthorizationPolicyProvider>();
        Services.RemoveAll<AuthenticationStateProvider>();
        Program.RegistrirajServise((Services, config));
        // Points the sign-in client at the stub server, which both Prijavi and the login page use.
        Services.GetRequiredService<AuthApiHttpClient>().SetBaseAddress(StubUrl);
    }

    public NavigationManager Navigacija => Services.GetRequiredService<NavigationManager>();

    /// <summary>
    /// The whole app (router, layouts) at an address.
    /// </summary>
    public IRenderedComponent<App> Otvori(string adresa)
    {
        Navigacija.NavigateTo(adresa);
        return Render<App>();
    }

    /// <summary>
    /// A user with the given companies, kept by the sign-in stub.
    /// </summary>
    public Korisnik NoviKorisnik(params string[] tvrtke)
    {
        // Eight hex characters of a new Guid keep usernames from clashing in the shared stub, e.g.
        // "k3f9a1c2b".
        var korisnik = new Korisnik { Username = "k" + Guid.NewGuid().ToString("N")[..8], Password = "lozinka", Ime = "Pero Perić" };
        foreach (var tvrtka in tvrtke)
        {
            korisnik.Tvrtke.Add(new Tvrtka(Guid.NewGuid().ToString(), tvrtka, "HR12345678901"));
        }
        // The lock guards the list shared with the stub server, which reads it while handling
        // requests.
        lock (Stanje.Korisnici)
        {
            Stanje.Korisnici.Add(korisnik);
        }
        return korisnik;
    }

    /// <summary>
    /// Signs a new one-company user in through the sign-in API and ILoginService.
    /// </summary>
    public async Task Prijavi()
    {
        var korisnik = NoviKorisnik("Tvrtka d.o.o.");
        // Skips the login page: the response body, read as AppUserInfoDto, goes straight to
        // ILoginService.Login.
        var odgovor = await Services.GetRequiredService<AuthApiHttpClient>().Client.PostAsJsonAsync("/api/v1/login",
            new LoginForm { Username = korisnik.Username, Password = korisnik.Password, RecaptchaToken = "test" });
        await Services.GetRequiredService<ILoginService>().Login(await odgovor.Content.ReadFromJsonAsync<AppUserInfoDto>());
    }
}

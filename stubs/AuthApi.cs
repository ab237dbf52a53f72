// Stand-in for the e-mozak sign-in server: users and companies in memory, JWTs from Tokeni,
// and an invite that is printed to the console instead of being mailed. Not a real identity service.
namespace em.stubs;

public static class AuthApi
{
    public static void Map(WebApplication app, StubStanje stanje)
    {
        app.MapPost("/api/v1/login", (LoginForm forma) =>
        {
            if (string.IsNullOrEmpty(forma.RecaptchaToken))
            {
                return Greska("Potvrdite da niste robot.");
            }
            Korisnik korisnik;
            lock (stanje.Korisnici)
            {
                korisnik = stanje.Korisnici.FirstOrDefault(k => k.Username == forma.Username && k.Password == forma.Password);
            }
            if (korisnik == null)
            {
                return Greska("Pogrešno korisničko ime ili lozinka.");
            }
            var tvrtka = korisnik.Tvrtke.Count == 1 ? korisnik.Tvrtke[0] : korisnik.Tvrtke.FirstOrDefault(t => t.AppCompanyId == forma.CompanyId);
            return tvrtka != null
                ? Results.Ok(new { Type = "Token", Token = stanje.Tokeni.Izdaj(korisnik, tvrtka) })
                : Results.Ok(new { Type = "CompanyList", CompanyList = korisnik.Tvrtke });
        });

        app.MapPost("/api/v1/register", (RegisterForm forma) =>
        {
            if (forma.PendingId == null || !stanje.Pozivi.TryGetValue(forma.PendingId, out var kontakt))
            {
                return Greska("Poziv za registraciju nije pronađen.");
            }
            if (new[] { forma.Username, forma.Password, forma.CompanyName, forma.CompanyOib }.Any(string.IsNullOrWhiteSpace))
            {
                return Greska("Korisničko ime, lozinka, naziv i OIB tvrtke su obavezni.");
            }
            lock (stanje.Korisnici)
            {
                var korisnik = stanje.Korisnici.FirstOrDefault(k => k.Username == forma.Username);
                if (korisnik == null)
                {
                    korisnik = new Korisnik { Username = forma.Username, Password = forma.Password, Ime = $"{forma.FirstName} {forma.LastName}", Kontakt = kontakt };
                    stanje.Korisnici.Add(korisnik);
                }
                else if (korisnik.Password != forma.Password)
                {
                    return Greska("Korisničko ime je zauzeto.");
                }
                korisnik.Tvrtke.Add(new Tvrtka(Guid.NewGuid().ToString(), forma.CompanyName, forma.CompanyOibCountryPrefix + forma.CompanyOib));
            }
            stanje.Pozivi.TryRemove(forma.PendingId, out _);
            return Results.Ok(new { Status = true });
        });

        app.MapGet("/api/v1/inviteme", (string contact, string hostname, string recaptchaToken) =>
        {
            if (string.IsNullOrWhiteSpace(contact))
            {
                return Greska("Upišite e-mail adresu.");
            }
            if (string.IsNullOrEmpty(recaptchaToken))
            {
                return Greska("Potvrdite da niste robot.");
            }
            var pid = Guid.NewGuid().ToString("N");
            stanje.Pozivi[pid] = contact;
            bool postojeci;
            lock (stanje.Korisnici)
            {
                postojeci = stanje.Korisnici.Any(k => k.Kontakt == contact);
            }
            var link = $"{hostname?.TrimEnd('/')}/auth/registration?pid={pid}" + (postojeci ? "&eu=1" : "");
            lock (stanje.PoslaniLinkovi)
            {
                stanje.PoslaniLinkovi.Add(link);
            }
            Console.WriteLine($"Registracijski link za {contact}: {link}");
            return Results.Ok(new { Status = true });
        });

        // Renews a valid token for RefreshTokenAndHeaderInjectionInterceptor.
        app.MapPost("/api/v1/refresh", (HttpRequest request) =>
        {
            var claims = StubServer.Claims(request, stanje);
            Korisnik korisnik;
            lock (stanje.Korisnici)
            {
                korisnik = stanje.Korisnici.FirstOrDefault(k => k.Username == claims?["sub"]?.GetValue<string>());
            }
            var tvrtka = korisnik?.Tvrtke.FirstOrDefault(t => t.AppCompanyId == claims["company"]?.GetValue<string>());
            return tvrtka == null ? Results.Unauthorized() : Results.Ok(new { Type = "Token", Token = stanje.Tokeni.Izdaj(korisnik, tvrtka) });
        });
    }

    private static IResult Greska(string poruka) => Results.BadRequest(new { Errors = new[] { poruka } });

    public record LoginForm(string Username, string Password, string CompanyId, string Lang, string RecaptchaToken);

    public record RegisterForm(string FirstName, string LastName, string Username, string Password, string CompanyName,
        string CompanyOib, string CompanyOibCountryPrefix, string Lang, string PendingId, string Hostname);
}

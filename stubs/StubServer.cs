// Stand-in for the three e-mozak servers that em.wasm calls (code-list API, file storage API, sign-in API)
// and for Google's reCAPTCHA script, in one in-memory ASP.NET Core app. Not the real servers.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;

namespace em.stubs;

public static class StubServer
{
    /// <summary>
    /// Builds the app; without --urls it listens on http://127.0.0.1:5100. AppOrigin (default http://127.0.0.1:5000) gets CORS.
    /// </summary>
    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        if (string.IsNullOrEmpty(builder.Configuration["urls"]))
        {
            builder.WebHost.UseUrls("http://127.0.0.1:5100");
        }
        builder.Services.AddCors();
        builder.Services.AddSingleton<StubStanje>();
        var app = builder.Build();
        var origin = app.Configuration["AppOrigin"] ?? "http://127.0.0.1:5000";
        app.UseCors(p => p.WithOrigins(origin).AllowAnyHeader().AllowAnyMethod().WithExposedHeaders("X-Pagination"));

        var stanje = app.Services.GetRequiredService<StubStanje>();
        SifrarniciApi.Map(app, stanje);
        StorageApi.Map(app, stanje);
        AuthApi.Map(app, stanje);
        app.MapGet("/recaptcha/api.js", () =>
            Results.Stream(typeof(StubServer).Assembly.GetManifestResourceStream("recaptcha.js")!, "text/javascript"));
        return app;
    }

    /// <summary>
    /// The claims of a request's valid bearer token, or null.
    /// </summary>
    public static JsonObject Claims(HttpRequest request, StubStanje stanje)
    {
        var header = request.Headers.Authorization.ToString();
        return header.StartsWith("bearer ", StringComparison.OrdinalIgnoreCase) ? stanje.Tokeni.Provjeri(header[7..]) : null;
    }

    /// <summary>
    /// The company of a request's valid bearer token, or null.
    /// </summary>
    public static string Tvrtka(HttpRequest request, StubStanje stanje) => Claims(request, stanje)?["company"]?.GetValue<string>();
}

/// <summary>
/// Everything the stub servers keep, in memory.
/// </summary>
public class StubStanje
{
    public Tokeni Tokeni { get; } = new();
    public ConcurrentDictionary<string, List<JsonObject>> Zbirke { get; } = new();
    public ConcurrentDictionary<string, (byte[] Sadrzaj, string Tip)> Datoteke { get; } = new();
    public List<Korisnik> Korisnici { get; } = new();
    public ConcurrentDictionary<string, string> Pozivi { get; } = new();
    public List<string> PoslaniLinkovi { get; } = new();
}

public class Korisnik
{
    public string Username { get; set; }
    public string Password { get; set; }
    public string Ime { get; set; }
    public string Kontakt { get; set; }
    public List<Tvrtka> Tvrtke { get; } = new();
}

public record Tvrtka(string AppCompanyId, string CompanyName, string CompanyOib);

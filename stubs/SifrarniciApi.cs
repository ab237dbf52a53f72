// Stand-in for the e-mozak code-list API (api/v1/...): one generic in-memory handler for every code list, per company.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace em.stubs;

public static class SifrarniciApi
{
    /// <summary>
    /// Each code list with the fields that may not be empty.
    /// </summary>
    private static readonly Dictionary<string, string[]> obavezno = new()
    {
        ["osnovniproizvodi"] = new[] { "Naziv" },
        ["proizvodi"] = new[] { "OsnovniProizvodId" },
        ["katalozi"] = new[] { "Naziv" },
        ["cjenici"] = new[] { "Naziv" },
        ["grupe"] = new[] { "Naziv" },
        ["jedinicemjera"] = new[] { "Oznaka", "PuniNaziv" },
        ["statusiproizvoda"] = new[] { "Naziv" },
        ["poreznirazredi"] = new[] { "Naziv" },
        ["poreznestope"] = new[] { "Naziv" },
        ["proizvodjaci"] = new[] { "Naziv" },
        ["mediji"] = new[] { "MediaName" },
    };

    public static void Map(WebApplication app, StubStanje stanje)
    {
        var api = app.MapGroup("/api/v1/{zbirka}").AddEndpointFilter(async (context, next) =>
        {
            var zbirka = (string)context.HttpContext.GetRouteValue("zbirka")!;
            if (!obavezno.ContainsKey(zbirka))
            {
                return Results.NotFound();
            }
            var tvrtka = StubServer.Tvrtka(context.HttpContext.Request, stanje);
            if (tvrtka == null)
            {
                return Results.Unauthorized();
            }
            context.HttpContext.Items["lista"] = stanje.Zbirke.GetOrAdd(tvrtka + "/" + zbirka, _ => new List<JsonObject>());
            return await next(context);
        });

        api.MapGet("", (HttpContext http, string zbirka, int? pageNumber, int? pageSize, string searchString, string parentId) =>
        {
            var lista = Lista(http);
            List<JsonObject> nadjeni;
            lock (lista)
            {
                nadjeni = lista.Where(s => Sadrzi(s, searchString) && JeDijete(s, parentId)).ToList();
            }
            int velicina = Math.Max(pageSize ?? 25, 1), ukupno = nadjeni.Count;
            int stranice = (ukupno + velicina - 1) / velicina, stranica = Math.Max(pageNumber ?? 1, 1);
            http.Response.Headers["X-Pagination"] = JsonSerializer.Serialize(new
            {
                CurrentPage = stranica,
                TotalPages = stranice,
                PageSize = velicina,
                TotalCount = ukupno,
                HasPrevious = stranica > 1,
                HasNext = stranica < stranice,
            });
            return Results.Content(new JsonArray(nadjeni.Skip((stranica - 1) * velicina).Take(velicina).Select(s => s.DeepClone()).ToArray()).ToJsonString(), "application/json");
        });

        api.MapGet("{id:guid}", (HttpContext http, Guid id) =>
        {
            var stavka = Nadji(Lista(http), id);
            return stavka == null ? Results.NotFound() : Json(stavka);
        });

        api.MapPost("", async (HttpContext http, string zbirka) =>
        {
            var stavka = await ProcitajStavku(http);
            var greske = Greske(stavka, zbirka);
            if (greske.Count > 0)
            {
                return Results.BadRequest(new { Errors = greske });
            }
            Postavi(stavka, "Id", Guid.NewGuid().ToString());
            var lista = Lista(http);
            lock (lista)
            {
                lista.Add(stavka);
            }
            return Json(stavka);
        });

        api.MapPut("{id:guid}", async (HttpContext http, string zbirka, Guid id) =>
        {
            var stavka = await ProcitajStavku(http);
            var greske = Greske(stavka, zbirka);
            if (greske.Count > 0)
            {
                return Results.BadRequest(new { Errors = greske });
            }
            var lista = Lista(http);
            lock (lista)
            {
                var postojeca = Nadji(lista, id);
                if (postojeca == null)
                {
                    return Results.NotFound();
                }
                Postavi(stavka, "Id", id.ToString());
                lista[lista.IndexOf(postojeca)] = stavka;
            }
            return Json(stavka);
        });

        api.MapDelete("{id:guid}", (HttpContext http, Guid id) =>
        {
            var lista = Lista(http);
            lock (lista)
            {
                return lista.Remove(Nadji(lista, id)) ? Results.NoContent() : Results.NotFound();
            }
        });
    }

    private static List<JsonObject> Lista(HttpContext http) => (List<JsonObject>)http.Items["lista"]!;

    private static async Task<JsonObject> ProcitajStavku(HttpContext http) =>
        (await JsonNode.ParseAsync(http.Request.Body)) as JsonObject ?? new JsonObject();

    private static IResult Json(JsonObject stavka) => Results.Content(stavka.ToJsonString(), "application/json");

    /// <summary>
    /// A property by name, whatever its case (the client writes camelCase).
    /// </summary>
    private static JsonNode Polje(JsonObject stavka, string ime) =>
        stavka.FirstOrDefault(p => string.Equals(p.Key, ime, StringComparison.OrdinalIgnoreCase)).Value;

    private static void Postavi(JsonObject stavka, string ime, string vrijednost)
    {
        var kljuc = stavka.Select(p => p.Key).FirstOrDefault(k => string.Equals(k, ime, StringComparison.OrdinalIgnoreCase)) ?? ime;
        stavka[kljuc] = vrijednost;
    }

    private static JsonObject Nadji(List<JsonObject> lista, Guid id)
    {
        lock (lista)
        {
            return lista.FirstOrDefault(s => Polje(s, "Id")?.ToString() == id.ToString());
        }
    }

    private static List<string> Greske(JsonObject stavka, string zbirka) => obavezno[zbirka]
        .Where(ime => Prazno(Polje(stavka, ime)))
        .Select(ime => $"Polje {ime} je obavezno.")
        .ToList();

    private static bool Prazno(JsonNode vrijednost) =>
        vrijednost == null || string.IsNullOrWhiteSpace(vrijednost.ToString()) || vrijednost.ToString() == Guid.Empty.ToString();

    /// <summary>
    /// Search: any text field contains the string.
    /// </summary>
    private static bool Sadrzi(JsonObject stavka, string trazi) => string.IsNullOrEmpty(trazi) || stavka.Any(p =>
        p.Value is JsonValue v && v.TryGetValue(out string tekst) && tekst.Contains(trazi, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// parentId: one of the item's ...Id fields names the parent.
    /// </summary>
    private static bool JeDijete(JsonObject stavka, string parentId) => string.IsNullOrEmpty(parentId) || stavka.Any(p =>
        p.Key.Length > 2 && p.Key.EndsWith("Id", StringComparison.OrdinalIgnoreCase) && string.Equals(p.Value?.ToString(), parentId, StringComparison.OrdinalIgnoreCase));
}

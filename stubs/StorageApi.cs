// Stand-in for the e-mozak file storage API (an S3 front, /AWSFileUpload): keeps the uploaded bytes in memory.
namespace em.stubs;

public static class StorageApi
{
    public static void Map(WebApplication app, StubStanje stanje)
    {
        var api = app.MapGroup("/AWSFileUpload");
        var zasticeno = api.MapGroup("").AddEndpointFilter(async (context, next) =>
            StubServer.Tvrtka(context.HttpContext.Request, stanje) == null ? Results.Unauthorized() : await next(context));

        zasticeno.MapPost("", async (HttpRequest request) =>
        {
            var forma = await request.ReadFormAsync();
            var datoteka = forma.Files["File"];
            if (datoteka == null || string.IsNullOrEmpty(forma["BucketName"]))
            {
                return Results.BadRequest(new { Status = false, Data = "Nema datoteke ili bucketa." });
            }
            using var sadrzaj = new MemoryStream();
            await datoteka.CopyToAsync(sadrzaj);
            var kljuc = $"{forma["FolderName"]}/{Guid.NewGuid():N}-{datoteka.FileName}";
            stanje.Datoteke[kljuc] = (sadrzaj.ToArray(), datoteka.ContentType ?? "application/octet-stream");
            var url = $"{request.Scheme}://{request.Host}/AWSFileUpload/files/{Uri.EscapeDataString(kljuc)}";
            return Results.Ok(new { Status = true, Data = new { Url = url, Key = kljuc } });
        }).DisableAntiforgery();

        zasticeno.MapPost("/delete-file", (DeleteFileRequest zahtjev) =>
            Results.Ok(new { Status = zahtjev.Key != null && stanje.Datoteke.TryRemove(zahtjev.Key, out _), Data = zahtjev.Key }));

        // The newest file (or ?key=) as base64.
        zasticeno.MapGet("/get-file", (string key) =>
        {
            key ??= stanje.Datoteke.Keys.LastOrDefault();
            return key != null && stanje.Datoteke.TryGetValue(key, out var datoteka)
                ? Results.Ok(new { Status = true, Data = Convert.ToBase64String(datoteka.Sadrzaj) })
                : Results.Ok(new { Status = false, Data = "" });
        });

        api.MapGet("/files/{*kljuc}", (string kljuc) =>
            stanje.Datoteke.TryGetValue(Uri.UnescapeDataString(kljuc), out var datoteka) ? Results.Bytes(datoteka.Sadrzaj, datoteka.Tip) : Results.NotFound());
    }

    public record DeleteFileRequest(string BucketName, string Key);
}

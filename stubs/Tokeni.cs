// Stand-in token issuer of the sign-in stub: HS256 JWTs signed with a key made at start.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace em.stubs;

public class Tokeni
{
    private readonly byte[] kljuc = RandomNumberGenerator.GetBytes(32);
    public TimeSpan Trajanje { get; set; } = TimeSpan.FromHours(1);

    public string Izdaj(Korisnik korisnik, Tvrtka tvrtka)
    {
        var sada = DateTimeOffset.UtcNow;
        var payload = new JsonObject
        {
            ["sub"] = korisnik.Username,
            ["name"] = korisnik.Ime,
            ["company"] = tvrtka.AppCompanyId,
            ["companyName"] = tvrtka.CompanyName,
            ["iat"] = sada.ToUnixTimeSeconds(),
            ["exp"] = (sada + Trajanje).ToUnixTimeSeconds(),
        };
        var tijelo = B64(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}")) + "." + B64(Encoding.UTF8.GetBytes(payload.ToJsonString()));
        return tijelo + "." + B64(HMACSHA256.HashData(kljuc, Encoding.ASCII.GetBytes(tijelo)));
    }

    /// <summary>
    /// The token's claims when its signature holds and it has not expired, else null.
    /// </summary>
    public JsonObject Provjeri(string token)
    {
        var dijelovi = token.Split('.');
        if (dijelovi.Length != 3)
        {
            return null;
        }
        var potpis = B64(HMACSHA256.HashData(kljuc, Encoding.ASCII.GetBytes(dijelovi[0] + "." + dijelovi[1])));
        if (!CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(potpis), Encoding.ASCII.GetBytes(dijelovi[2])))
        {
            return null;
        }
        var claims = JsonNode.Parse(Convert.FromBase64String(Pad(dijelovi[1].Replace('-', '+').Replace('_', '/'))))!.AsObject();
        return claims["exp"]!.GetValue<long>() > DateTimeOffset.UtcNow.ToUnixTimeSeconds() ? claims : null;
    }

    private static string B64(byte[] bajtovi) => Convert.ToBase64String(bajtovi).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    private static string Pad(string s) => s.PadRight(s.Length + (4 - s.Length % 4) % 4, '=');
}

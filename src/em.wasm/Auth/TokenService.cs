/*
 * Keeps the JWT in browser localStorage under one key, with a copy in memory. It decodes the
 * token's payload into claims and asks the auth API for a replacement token. SetToken and
 * RemoveToken update both the field and localStorage. The static ParseClaims and Istek are applied
 * by the provider and the interceptor to the token that GetToken returns.
 */
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text;
using System.Text.Json;
using em.wasm.Models.Auth;
using Microsoft.JSInterop;

namespace em.wasm.Auth;

/// <summary>
/// Čuva JWT u localStorage preglednika, čita njegove claimove i obnavlja ga preko API-ja prijave.
/// </summary>
public class TokenService
{
    private const string kljucTokena = "emToken";
    private readonly IJSRuntime _js;
    private readonly AuthApiHttpClient _authApiHttpClient;
    private string token;

    public TokenService(IJSRuntime js, AuthApiHttpClient authApiHttpClient)
    {
        _js = js;
        _authApiHttpClient = authApiHttpClient;
    }

    public async Task<string> GetToken()
    {
        // The stored value is read once and then cached. If localStorage holds nothing, the result
        // is null and it is read again on the next call.
        return token ??= await _js.InvokeAsync<string>("localStorage.getItem", kljucTokena);
    }

    public async Task SetToken(string noviToken)
    {
        token = noviToken;
        await _js.InvokeVoidAsync("localStorage.setItem", kljucTokena, noviToken);
    }

    public async Task RemoveToken()
    {
        token = null;
        await _js.InvokeVoidAsync("localStorage.removeItem", kljucTokena);
    }

    /// <summary>
    /// Traži novi token za važeći; vraća stari ako obnova ne uspije.
    /// </summary>
    public async Task<string> RefreshToken(string stariToken)
    {
        // The relative path resolves against the base address set through
        // AuthApiHttpClient.SetBaseAddress.
        using var request = new HttpRequestMessage(HttpMethod.Post, "/api/v1/refresh");
        request.Headers.Authorization = new AuthenticationHeaderValue("bearer", stariToken);
        using var response = await _authApiHttpClient.Client.SendAsync(request);
        if (!response.IsSuccessStatusCode)
        {
            return stariToken;
        }
        var appUserInfoDto = await response.Content.ReadFromJsonAsync<AppUserInfoDto>();
        // The new token replaces the stored one before it is returned, so later GetToken calls see
        // it.
        await SetToken(appUserInfoDto.Token);
        return appUserInfoDto.Token;
    }

    /// <summary>
    /// Claimovi iz payloada JWT-a; null za prazan ili neispravan token.
    /// </summary>
    public static List<Claim> ParseClaims(string jwt)
    {
        var dijelovi = jwt?.Split('.');
        if (dijelovi == null || dijelovi.Length != 3)
        {
            return null;
        }
        try
        {
            // JWT payloads are base64url without padding, and this maps their characters back to
            // standard base64.
            var payload = dijelovi[1].Replace('-', '+').Replace('_', '/');
            // Pads the length to a multiple of four. A 10-character payload gets (4 - 2) % 4 = 2
            // '=' signs, and a 12-character one gets none.
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            var vrijednosti = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
            var claims = new List<Claim>();
            foreach (var (kljuc, vrijednost) in vrijednosti)
            {
                // The short name and role keys become the standard ClaimTypes, so Identity.Name
                // and role checks find them. An array value, such as two roles, yields one claim
                // per element.
                var tip = kljuc == "name" ? ClaimTypes.Name : kljuc == "role" ? ClaimTypes.Role : kljuc;
                if (vrijednost.ValueKind == JsonValueKind.Array)
                {
                    claims.AddRange(vrijednost.EnumerateArray().Select(v => new Claim(tip, v.ToString())));
                }
                else
                {
                    claims.Add(new Claim(tip, vrijednost.ToString()));
                }
            }
            return claims;
        }
        catch (Exception ex) when (ex is FormatException || ex is JsonException)
        {
            return null;
        }
    }

    /// <summary>
    /// Vrijeme isteka tokena (claim exp).
    /// </summary>
    public static DateTimeOffset Istek(List<Claim> claims)
    {
        var exp = claims.FirstOrDefault(c => c.Type == "exp")?.Value;
        return long.TryParse(exp, out var sekunde) ? DateTimeOffset.FromUnixTimeSeconds(sekunde) : DateTimeOffset.MinValue;
    }
}

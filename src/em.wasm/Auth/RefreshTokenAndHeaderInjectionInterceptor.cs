/*
 * Outgoing HTTP handler that attaches the stored JWT to each request it sends as a bearer header.
 * A token within five minutes of expiry is refreshed first.
 */
using System.Net.Http.Headers;

namespace em.wasm.Auth;

/// <summary>
/// Stavlja JWT na svaki zahtjev prema API-jima šifrarnika i storage-a, a token koji uskoro istječe prije toga obnovi.
/// </summary>
public class RefreshTokenAndHeaderInjectionInterceptor : DelegatingHandler
{
    private static readonly TimeSpan obnoviPrije = TimeSpan.FromMinutes(5);
    private readonly TokenService _tokenService;

    public RefreshTokenAndHeaderInjectionInterceptor(TokenService tokenService)
    {
        _tokenService = tokenService;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var token = await _tokenService.GetToken();
        var claims = TokenService.ParseClaims(token);
        // When no token can be parsed, the request goes out without an Authorization header.
        if (claims != null)
        {
            var istek = TokenService.Istek(claims);
            // A token expiring in 3 minutes is refreshed, and one expiring in 10 is not. An
            // already expired token is attached unchanged.
            if (istek > DateTimeOffset.UtcNow && istek - DateTimeOffset.UtcNow < obnoviPrije)
            {
                token = await _tokenService.RefreshToken(token);
            }
            request.Headers.Authorization = new AuthenticationHeaderValue("bearer", token);
        }
        return await base.SendAsync(request, cancellationToken);
    }
}

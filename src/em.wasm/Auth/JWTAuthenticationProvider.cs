/*
 * Derives Blazor authentication state from the JWT that TokenService holds, and also acts as the
 * login service. Login stores the token and announces the state rebuilt from it. Logout removes
 * the token, clears the stores through StoreUnitOfWork and announces the anonymous state.
 */
using System.Security.Claims;
using em.wasm.Models.Auth;
using em.wasm.Services;
using Microsoft.AspNetCore.Components.Authorization;

namespace em.wasm.Auth;

/// <summary>
/// Stanje prijave iz JWT-a koji čuva TokenService; prijava ga sprema, odjava briše i čisti store-ove.
/// </summary>
public class JWTAuthenticationProvider : AuthenticationStateProvider, ILoginService
{
    /// <summary>
    /// An identity built without an authentication type is not authenticated, so this one shared
    /// instance stands for a logged-out user.
    /// </summary>
    private static readonly AuthenticationState anonimni = new(new ClaimsPrincipal(new ClaimsIdentity()));
    private readonly TokenService _tokenService;
    private readonly StoreUnitOfWork _storeUnitOfWork;

    public JWTAuthenticationProvider(TokenService tokenService, StoreUnitOfWork storeUnitOfWork)
    {
        _tokenService = tokenService;
        _storeUnitOfWork = storeUnitOfWork;
    }

    public override async Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        var claims = TokenService.ParseClaims(await _tokenService.GetToken());
        // A token without a readable exp claim gets DateTimeOffset.MinValue from Istek, so it
        // counts as expired.
        if (claims == null || TokenService.Istek(claims) <= DateTimeOffset.UtcNow)
        {
            return anonimni;
        }
        return new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity(claims, "jwt")));
    }

    public async Task Login(AppUserInfoDto appUserInfoDto)
    {
        await _tokenService.SetToken(appUserInfoDto.Token);
        NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());
    }

    public async Task Logout()
    {
        await _tokenService.RemoveToken();
        _storeUnitOfWork.cleanServiceStoreVariables();
        NotifyAuthenticationStateChanged(Task.FromResult(anonimni));
    }
}

/*
 * Contract for storing a login's token and for ending the session.
 */
using em.wasm.Models.Auth;

namespace em.wasm.Auth;

public interface ILoginService
{
    Task Login(AppUserInfoDto appUserInfoDto);
    Task Logout();
}

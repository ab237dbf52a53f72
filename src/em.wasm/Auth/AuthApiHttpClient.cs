namespace em.wasm.Auth;

/// <summary>
/// HttpClient za API prijave (Url:ApiAuthAddress).
/// </summary>
public class AuthApiHttpClient
{
    public HttpClient Client { get; } = new HttpClient();

    public void SetBaseAddress(string baseAddress)
    {
        Client.BaseAddress = new Uri(baseAddress);
    }
}

/*
 * Wraps an injected HttpClient so its base address and bearer authorization header can be set
 * after construction; both settings apply to every later request on that client.
 */
using System.Net.Http.Headers;

namespace em.wasm.Services;

public class SifrarniciApiHttpClient
{
    public HttpClient Client { get; }
    public SifrarniciApiHttpClient(HttpClient client)
    {
        Client = client;
    }

    public void SetBaseAddress(string basseAddress)
    {
        Client.BaseAddress = new Uri(basseAddress);
    }
    public void SetBearerTokenHeader(string token)
    {
        Client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", token);
    }
}

/*
 * Starts the WebAssembly client: it mounts App on the #app element, registers every service
 * through RegistrirajServise, and only after the host is built points the resolved
 * AuthApiHttpClient at the configured auth address. Entity stores and their BaseEntityService
 * wrappers are singletons, so list and detail state lives as long as the app, while the JWT
 * provider and the token interceptor are scoped. The sifrarnici and storage APIs get typed
 * HttpClients whose requests pass through RefreshTokenAndHeaderInjectionInterceptor.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using MudBlazor.Services;
using em.wasm.Auth;
using em.wasm.Models.Sifrarnici;
using em.wasm.Services;

namespace em.wasm
{
    public class Program
    {
        public static async Task Main(string[] args)
        {
            var builder = WebAssemblyHostBuilder.CreateDefault(args);
            builder.RootComponents.Add<App>("#app");
            // Framework and app messages below Warning are dropped.
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            // The tuple of services and configuration lets the same registration run without a
            // WebAssemblyHostBuilder.
            RegistrirajServise((builder.Services, builder.Configuration));

            // The null-forgiving operator only quiets the compiler; a missing Url:ApiAuthAddress
            // key still yields null here.
            var urlAuthApi = builder.Configuration.GetValue<string>("Url:ApiAuthAddress")!;

            var app = builder.Build();
            // AuthApiHttpClient is a plain DI singleton, not a typed factory client, so its base
            // address is set on the resolved instance here, before RunAsync starts any component
            // that could call it.
            var authApiHttpClient = app.Services.GetRequiredService<AuthApiHttpClient>();
            authApiHttpClient.SetBaseAddress(urlAuthApi);
            await app.RunAsync();
        }

        /// <summary>
        /// Servisi aplikacije; testovi ih registriraju istim putem.
        /// </summary>
        public static void RegistrirajServise((IServiceCollection Services, IConfiguration Configuration) builder)
        {
            //Svi povremeni enitteti singleton.
            builder.Services.AddSingleton<AppNavigation>();


            // Each entity follows one pattern: its I…Store under the interface plus a
            // BaseEntityService<T> for the same type, both singletons.
            builder.Services.AddSingleton<IOsnovniProizvodStore, OsnovniProizvodStore>();
            builder.Services.AddSingleton<BaseEntityService<OsnovniProizvodResponse>>();

            builder.Services.AddSingleton<IKatalogStore, KatalogStore>();
            builder.Services.AddSingleton<BaseEntityService<KatalogResponse>>();

            builder.Services.AddSingleton<ICjenikStore, CjenikStore>();
            builder.Services.AddSingleton<BaseEntityService<CjenikResponse>>();

            builder.Services.AddSingleton<IJedinicaMjereStore, JedinicaMjereStore>();
            builder.Services.AddSingleton<BaseEntityService<JedinicaMjereResponse>>();

            builder.Services.AddSingleton<IStatusProizvodaStore, StatusProizvodaStore>();
            builder.Services.AddSingleton<BaseEntityService<StatusProizvodaResponse>>();

            builder.Services.AddSingleton<IPorezniRazredStore, PorezniRazredStore>();
            builder.Services.AddSingleton<BaseEntityService<PorezniRazredResponse>>();

            builder.Services.AddSingleton<IPoreznaStopaStore, PoreznaStopaStore>();
            builder.Services.AddSingleton<BaseEntityService<PoreznaStopaResponse>>();

            builder.Services.AddSingleton<IProizvodStore, ProizvodStore>();
            builder.Services.AddSingleton<BaseEntityService<ProizvodResponse>>();

            builder.Services.AddSingleton<IProizvodjacStore, ProizvodjacStore>();
            builder.Services.AddSingleton<BaseEntityService<ProizvodjacResponse>>();

            builder.Services.AddSingleton<IGrupaStore, GrupaStore>();
            builder.Services.AddSingleton<BaseEntityService<GrupaResponse>>();

            builder.Services.AddSingleton<IMedijStore, MedijStore>();
            builder.Services.AddSingleton<BaseEntityService<MedijResponse>>();

            //auth penali
            builder.Services.AddScoped<JWTAuthenticationProvider>();
            // Both registrations forward to the one scoped JWTAuthenticationProvider, so
            // authentication state and login calls share a single instance.
            builder.Services.AddScoped<AuthenticationStateProvider, JWTAuthenticationProvider>(provider => provider.GetRequiredService<JWTAuthenticationProvider>());
            builder.Services.AddScoped<ILoginService, JWTAuthenticationProvider>(provider => provider.GetRequiredService<JWTAuthenticationProvider>());

            // Captured by the typed-client lambdas below; a missing key leaves null, and new Uri
            // then throws when the client is first created.
            var urlSifrarniciApi = builder.Configuration.GetValue<string>("Url:ApiSifrarniciAddress")!;
            var urlStorageApi = builder.Configuration.GetValue<string>("Url:ApiStorageAddress")!;

            //svi apiklijenti
            builder.Services.AddHttpClient();
            // Components that inject plain HttpClient get this instance, with no base address and
            // no interceptor.
            builder.Services.AddScoped(sp => new HttpClient());

            builder.Services.AddSingleton<StoreUnitOfWork>();
            builder.Services.AddSingleton<TokenService>();
            // AddHttpMessageHandler resolves this type from the container, so it must be
            // registered; the client factory creates it in its own handler scope, not a
            // component's.
            builder.Services.AddScoped<RefreshTokenAndHeaderInjectionInterceptor>();

            // Base address comes from configuration, and every request first passes through the
            // token interceptor.
            builder.Services.AddHttpClient<SifrarniciApiHttpClient>(client => client.BaseAddress = new Uri(urlSifrarniciApi))
            .AddHttpMessageHandler<RefreshTokenAndHeaderInjectionInterceptor>();

            builder.Services.AddHttpClient<StorageApiHttpClient>(client => client.BaseAddress = new Uri(urlStorageApi))
            .AddHttpMessageHandler<RefreshTokenAndHeaderInjectionInterceptor>();

            // Registered without a handler, so auth API calls skip the refresh interceptor; its
            // base address is set in Main.
            builder.Services.AddSingleton<AuthApiHttpClient>();

            // Enables [Authorize] and authorization checks in components.
            builder.Services.AddAuthorizationCore();
            builder.Services.AddSingleton<IMessagingService, MessagingService>();

            // MudBlazor services behind the theme, popover, dialog and snackbar providers that
            // MainLayout renders.
            builder.Services.AddMudServices();
        }
    }
}

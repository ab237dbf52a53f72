using em.wasm.Services;
using em.wasm.Auth;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using System.ComponentModel;
using System.Net.Http.Json;
using em.wasm.Models.Auth;

namespace em.wasm.Pages.Auth
{
    [Layout(typeof(Shared.LoginLayout))]
    [Route("/auth/inviteme")]
    public partial class InviteMePage
    {
        [Inject] private IMessagingService _messageServices { get; set; }
        [Inject] private AppNavigation navigationManager { get; set; }
        [Inject] private AuthApiHttpClient http { get; set; }
        [Inject] private ILoginService loginService { get; set; }
        [Inject] IConfiguration config { get; set; }
        [Inject] IJSRuntime JS { get; set; }

        private const string reCAPTCHA_SITE_KEY = "YOUR_RECAPTCHA_SITE_KEY";

        InviteMe inviteMeForm = new InviteMe();
        protected override void OnInitialized()
        {
            ResetFormValues();
        }

        private void ResetFormValues()
        {
            inviteMeForm.Contact = "";
        }

        private async Task InviteMe()
        {
            string url = "/api/v1/inviteme";
            inviteMeForm.Hostname = config["Url:ApiWasmAddress"];
            inviteMeForm.RecaptchaToken = reCAPTCHA_response;
            url = $"{url}?Contact={Uri.EscapeDataString(inviteMeForm.Contact ?? "")}&Hostname={Uri.EscapeDataString(inviteMeForm.Hostname ?? "")}&RecaptchaToken={Uri.EscapeDataString(inviteMeForm.RecaptchaToken ?? "")}";
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            try
            {
#pragma warning disable IDE0063 // Use simple 'using' statement
                using (HttpResponseMessage response = await http.Client
                    .SendAsync(request, HttpCompletionOption.ResponseHeadersRead))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        await _messageServices.Add($"Na adresu : {inviteMeForm.Contact} smo Vam poslali poruku s daljnjim uputama.", EmMessageType.Info);
                        ResetFormValues();
                        navigationManager.NavigateTo(inviteMeForm.Hostname);
                    }
                    else
                    {
                        var result = await response.Content.ReadFromJsonAsync<ControllerFailedResponse>();
                        await _messageServices.Add(string.Join(" | ", result.Errors), EmMessageType.Error);
                        ResetFormValues();
                        await JS.InvokeAsync<string>("resetCaptcha", "");
                    }
                }
#pragma warning restore IDE0063 // Use simple 'using' statement

            }
            catch (Exception ex)
            {
                await _messageServices.Add(string.Join(" | ", new string[] { ex.Message }), EmMessageType.Error);
                await JS.InvokeAsync<string>("resetCaptcha", "");
            }

        }

        // this will be invoked after each rendering of the component
        // we are using it to load the script for recaptcha from file 
        // and wait for a while, until it is loaded completely
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            #pragma warning disable CS8600 // Converting null literal or possible null value to non-nullable type.
            await JS.InvokeVoidAsync("loadScript", "Scripts/JsOfReCAPTCHA.js");
            if (firstRender)
            {
                int respWidgetId = await JS.InvokeAsync<int>("render_recaptcha",
                    DotNetObjectReference.Create(this), // we pass a reference to this object, to allow CallbackOnSuccess() and CallbackOnExpired() to be invoked
                    "recaptcha_container", // where to display it
                    reCAPTCHA_SITE_KEY); // what is the site key
                WidgetId = respWidgetId;
            }
            #pragma warning restore CS8600 // Converting null literal or possible null value to non-nullable type.
            await base.OnAfterRenderAsync(firstRender);
        }


        // Google reCAPTCHA response that we need to save
        #pragma warning disable CS0414 // The field 'Login.WidgetId' is assigned but its value is never used
        private int WidgetId;
        #pragma warning restore CS0414 // The field 'Login.WidgetId' is assigned but its value is never used
        public string? reCAPTCHA_response;

        // this is the callback method that will be invoked whenever Google reCHAPTCHA verification is OK (correct)
        [EditorBrowsable(EditorBrowsableState.Never)]
        [JSInvokable]
        public void CallbackOnSuccess(string response)
        {
            reCAPTCHA_response = response;
        }

        // this is the callback method that will be invoked when Google reCAPTCHA has expired
        [EditorBrowsable(EditorBrowsableState.Never)]
        [JSInvokable]
        public void CallbackOnExpired()
        {
            reCAPTCHA_response = null;
        }

        // just to show (display) the response
        private void ShowResponse()
        {
            reCAPTCHA_response ??= "";
        }
    }
}

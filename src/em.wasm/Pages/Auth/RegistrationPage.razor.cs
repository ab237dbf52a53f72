/*
 * Drives the registration page: on initialization it resets the form and reads the pid and eu
 * query parameters from the current URL, and on submit it posts the form as JSON to the auth API's
 * register endpoint. The pid and the configured WASM address are sent inside the form. On success
 * it shows an info message and navigates to that address; on a failed status it shows the server's
 * error list.
 */
using em.wasm.Auth;
using em.wasm.Models.Auth;
using em.wasm.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Primitives;
using MudBlazor;
using System.Net.Http.Json;

namespace em.wasm.Pages.Auth;

[Layout(typeof(Shared.LoginLayout))]
[Route("/auth/registration")]
public partial class RegistrationPage
{
  private string PasswordInputIcon = MudBlazor.Icons.Material.Filled.VisibilityOff;
  private InputType PasswordInput = InputType.Password;
  private bool PasswordVisibility;
  private Uri uri;

  public string pid { get; set; } = string.Empty;

  [Inject] private IMessagingService _messageServices { get; set; }
  [Inject] private NavigationManager navigationManager { get; set; }
  [Inject] private HttpClient http { get; set; }
  [Inject] private ILoginService loginService { get; set; }
  [Inject] private IConfiguration config { get; set; }

  private RegisterForm registerForm = new RegisterForm();
  public int eu { get; set; } = 0;

  protected override void OnInitialized()
  {
    ResetFormValues();
    // The absolute URI supplies the Query string that both parameter lookups parse.
    uri = navigationManager.ToAbsoluteUri(navigationManager.Uri);

    StringValues parameter;
    if (QueryHelpers.ParseQuery(uri.Query).TryGetValue("pid", out parameter))
      pid = parameter;
    else
      pid = string.Empty;

    StringValues eu_parameter;
    if (QueryHelpers.ParseQuery(uri.Query).TryGetValue("eu", out eu_parameter))
    {
      // An eu key with an empty value falls back to 0; otherwise the value is parsed as an
      // integer, so ?eu=1 gives 1.
      if (string.IsNullOrEmpty(eu_parameter))
      {
        eu = 0;
      }
      else
      {
        eu = int.Parse(eu_parameter);
      }
    }
    else
      eu = 0; //existing user = no
  }

  /// <summary>
  /// The flag, icon and input type change together: visible shows plain text with the Visibility
  /// icon, hidden masks input with VisibilityOff.
  /// </summary>
  private void TogglePasswordVisibility()
  {
    if (PasswordVisibility)
    {
      PasswordVisibility = false;
      PasswordInputIcon = MudBlazor.Icons.Material.Filled.VisibilityOff;
      PasswordInput = InputType.Password;
    }
    else
    {
      PasswordVisibility = true;
      PasswordInputIcon = MudBlazor.Icons.Material.Filled.Visibility;
      PasswordInput = InputType.Text;
    }
  }

  private void ResetFormValues()
  {
    // Replaces the form object instead of clearing fields, then applies the two defaults.
    registerForm = new RegisterForm();
    registerForm.CompanyOibCountryPrefix = "HR";
    registerForm.Lang = "HR";
  }

  private async Task RegisterMe()
  {
    // A missing ApiWasmAddress becomes an empty string, used both as Hostname and as the
    // post-success navigation target.
    var loginUrl = config["Url:ApiWasmAddress"] ?? "";
    var result_url = config["Url:ApiAuthAddress"] + "/api/v1/register" ?? "";

    // Copies the pid read in OnInitialized; empty when the URL had none.
    registerForm.PendingId = pid;
    registerForm.Hostname = loginUrl;

    HttpRequestMessage requestMessage = new HttpRequestMessage(HttpMethod.Post, result_url)
    {
        Content = JsonContent.Create(registerForm)
    };

    // Exceptions from sending or reading the response are caught below and shown as one error
    // containing only their Message.
    try
    {
      using (var postResponse = await http.SendAsync(requestMessage))
      {
        if (postResponse.IsSuccessStatusCode)
        {
          await _messageServices.Add("Uspješna registracija.", EmMessageType.Info);

          navigationManager.NavigateTo(loginUrl, false, false);
        }
        else
        {
          // Non-success bodies are read as ControllerFailedResponse and their Errors joined with "
          // | ", so ["a","b"] shows "a | b".
          var result = await postResponse.Content.ReadFromJsonAsync<ControllerFailedResponse>();
          await _messageServices.Add($"{string.Join(" | ", result.Errors)}", EmMessageType.Error);
        }
      }
    }
    catch (Exception ex)
    {
      // Handle any exceptions
      await _messageServices.Add($"{string.Join(" | ", new string[] { $"{ex.Message}" })}", EmMessageType.Error);
    }
  }
}

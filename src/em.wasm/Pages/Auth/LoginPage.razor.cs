/*
 * Renders the login page in code with RenderTreeBuilder. It shows a credentials form with a
 * reCAPTCHA mount point, an optional company-selection table and footer navigation buttons. A
 * valid submit posts loginForm, together with the latest reCAPTCHA token, to the login endpoint. A
 * "Token" reply signs the user in through the login service and navigates to the root; any other
 * successful reply fills companyList, which hides the submit button and shows a table whose row
 * click sets CompanyId and posts again. A failed reply shows the server's errors, clears the
 * company step and resets the captcha through JS interop.
 */
using em.wasm.Auth;
using em.wasm.Models.Auth;
using em.wasm.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Net.Http.Json;

namespace em.wasm.Pages.Auth
{
    [Layout(typeof(em.wasm.Shared.LoginLayout))]
    [Route("/Login")]
    public class LoginPage : ComponentBase
    {
        /// <summary>
        /// Injected properties are assigned by the framework before OnInitialized runs; the null!
        /// initializers only silence nullable warnings.
        /// </summary>
        [Inject] private IMessagingService _messageServices { get; set; } = null!;
        [Inject] private AppNavigation navigationManager { get; set; } = null!;
        [Inject] private AuthApiHttpClient http { get; set; } = null!;
        [Inject] private ILoginService loginService { get; set; } = null!;
        [Inject] private IJSRuntime JS { get; set; } = null!;
        /// <summary>
        /// These three fields change together only in TogglePasswordVisibility, so the input type
        /// and the icon stay in step.
        /// </summary>
        private InputType PasswordInput = InputType.Password;
        private string PasswordInputIcon = Icons.Material.Filled.VisibilityOff;
        bool PasswordVisibility;
        /// <summary>
        /// The same instance is bound to the EditForm and posted on every attempt, so CompanyId set
        /// by a row click travels with the repeated credentials.
        /// </summary>
        LoginForm loginForm = new ();
        /// <summary>
        /// Null means the credentials step; a non-null list switches the card to company selection
        /// and removes the submit button.
        /// </summary>
        List<AppUserInfoCompanyDto>? companyList;
        int WidgetId;
        /// <summary>
        /// Holds the latest token passed in by the script callbacks, or null after expiry; LoginU
        /// copies it into the form at each post.
        /// </summary>
        public string? reCAPTCHA_response;

        /// <summary>
        /// Sequence numbers are literals so Blazor's diff can match frames across renders; helper
        /// methods add fixed offsets to a base value, and the bases are spaced so that their ranges
        /// never overlap.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddAttribute(1, "Elevation", 0);
            builder.AddAttribute(2, "Outlined", false);
            builder.AddAttribute(3, "Square", true);
            builder.AddAttribute(4, "Class", "pa-0 ma-0");
            // Child fragments run on each render, so they read the current values of companyList
            // and the password fields.
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudContainer>(6);
                paper.AddAttribute(7, "Class", "mt-1 mb-3");
                paper.AddAttribute(8, "ChildContent", (RenderFragment)RenderLoginContainer);
                paper.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudDivider>(104);
            builder.CloseComponent();

            builder.OpenComponent<MudGrid>(106);
            builder.AddAttribute(107, "Class", "mt-0 mb-0 pr-3");
            builder.AddAttribute(108, "ChildContent", (RenderFragment)RenderFooter);
            builder.CloseComponent();
        }

        /// <summary>
        /// OnValidSubmit fires only when the DataAnnotationsValidator inside the card finds the
        /// model valid, and it then calls LoginU; the company table is a sibling rendered after the
        /// form.
        /// </summary>
        private void RenderLoginContainer(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(9);
            builder.AddAttribute(10, "Model", loginForm);
            builder.AddAttribute(11, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, LoginU));
            // The EditContext argument is ignored and the method group RenderLoginCard is returned
            // as the fragment.
            builder.AddAttribute(12, "ChildContent", (RenderFragment<EditContext>)(context => RenderLoginCard));
            builder.CloseComponent();

            if (companyList != null)
            {
                RenderCompanyTable(builder, companyList);
            }
        }

        private void RenderLoginCard(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(13);
            builder.CloseComponent();

            builder.OpenComponent<MudCard>(15);
            builder.AddAttribute(16, "Elevation", 0);
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardHeader>(18);
                card.AddAttribute(19, "CardHeaderContent", (RenderFragment)(header =>
                {
                    AddText(header, 20, Typo.h5, "Prijava");
                    AddText(header, 25, Typo.body1, "u e-mozak poslovni sustav");
                }));
                card.CloseComponent();

                card.OpenComponent<MudCardContent>(30);
                card.AddAttribute(31, "class", "mt-0 pt-0");
                card.AddAttribute(32, "ChildContent", (RenderFragment)RenderCredentials);
                card.CloseComponent();

                card.OpenComponent<MudCardActions>(58);
                card.AddAttribute(59, "ChildContent", (RenderFragment)(actions =>
                {
                    // After a company list arrives, submission happens only through table row
                    // clicks, so the button is omitted.
                    if (companyList == null)
                    {
                        actions.OpenComponent<MudButton>(60);
                        actions.AddAttribute(61, "ButtonType", ButtonType.Submit);
                        actions.AddAttribute(62, "Variant", Variant.Filled);
                        actions.AddAttribute(63, "Color", Color.Primary);
                        actions.AddAttribute(64, "Class", "ml-2 mb-3");
                        actions.AddAttribute(65, "ChildContent", (RenderFragment)(text => text.AddContent(66, "Prijava")));
                        actions.CloseComponent();
                    }
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Each field pairs Value with a ValueChanged callback that writes back into loginForm,
        /// giving two-way binding by hand; the For expression ties validation messages to the
        /// property.
        /// </summary>
        private void RenderCredentials(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTextField<string>>(33);
            builder.AddAttribute(34, "Variant", Variant.Outlined);
            builder.AddAttribute(35, "Label", "Korisničko ime");
            builder.AddAttribute(36, "Placeholder", "npr. pero.peric");
            builder.AddAttribute(37, "For", (Expression<Func<string>>)(() => loginForm.Username));
            builder.AddAttribute(38, "Value", loginForm.Username);
            builder.AddAttribute(39, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => loginForm.Username = value));
            builder.CloseComponent();

            builder.OpenComponent<MudTextField<string>>(41);
            builder.AddAttribute(42, "Variant", Variant.Outlined);
            builder.AddAttribute(43, "InputType", PasswordInput);
            builder.AddAttribute(44, "Label", "Lozinka");
            builder.AddAttribute(45, "Class", "mt-3");
            builder.AddAttribute(46, "For", (Expression<Func<string>>)(() => loginForm.Password));
            builder.AddAttribute(47, "Adornment", Adornment.End);
            builder.AddAttribute(48, "AdornmentIcon", PasswordInputIcon);
            builder.AddAttribute(49, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, TogglePasswordVisibility));
            builder.AddAttribute(50, "Value", loginForm.Password);
            builder.AddAttribute(51, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => loginForm.Password = value));
            builder.CloseComponent();

            // This empty paper with the id recaptcha_container is where the script draws the
            // widget in OnAfterRenderAsync; it is given no child content, so the widget's DOM is
            // not part of Blazor's frames.
            builder.OpenComponent<MudPaper>(53);
            builder.AddAttribute(54, "Class", "mt-6");
            builder.AddAttribute(55, "id", "recaptcha_container");
            builder.AddAttribute(56, "Elevation", 0);
            builder.CloseComponent();
        }

        private void RenderCompanyTable(RenderTreeBuilder builder, List<AppUserInfoCompanyDto> companies)
        {
            builder.OpenComponent<MudTable<AppUserInfoCompanyDto>>(67);
            builder.AddAttribute(68, "Elevation", 0);
            builder.AddAttribute(69, "Class", "mt-3 pa-0");
            builder.AddAttribute(70, "Items", companies);
            builder.AddAttribute(71, "Hover", true);
            // A row click hands the clicked company to odaberiTvrtku, which posts the login a
            // second time.
            builder.AddAttribute(72, "OnRowClick", EventCallback.Factory.Create<TableRowClickEventArgs<AppUserInfoCompanyDto>>(this, odaberiTvrtku));
            builder.AddAttribute(73, "ToolBarContent", (RenderFragment)(toolbar =>
            {
                AddText(toolbar, 74, Typo.h5, "Izaberite tvrtku");
                toolbar.OpenComponent<MudSpacer>(79);
                toolbar.CloseComponent();
                AddText(toolbar, 81, Typo.caption, "Vaše se korisničko ime može prijaviti u više tvrtki.");
            }));
            builder.AddAttribute(85, "HeaderContent", (RenderFragment)(header =>
            {
                header.OpenComponent<MudTh>(86);
                header.AddAttribute(87, "ChildContent", (RenderFragment)(text => text.AddContent(88, "Tvrtka")));
                header.CloseComponent();
                header.OpenComponent<MudTh>(90);
                header.AddAttribute(91, "ChildContent", (RenderFragment)(text => text.AddContent(92, "OIB")));
                header.CloseComponent();
            }));
            // RowTemplate is curried: each company yields a fragment that writes its name and OIB
            // cells.
            builder.AddAttribute(93, "RowTemplate", (RenderFragment<AppUserInfoCompanyDto>)(company => row =>
            {
                row.OpenComponent<MudTd>(94);
                row.AddAttribute(95, "DataLabel", "Tvrtka");
                row.AddAttribute(96, "ChildContent", (RenderFragment)(text => text.AddContent(97, company.CompanyName)));
                row.CloseComponent();
                row.OpenComponent<MudTd>(99);
                row.AddAttribute(100, "DataLabel", "OIB");
                row.AddAttribute(101, "ChildContent", (RenderFragment)(text => text.AddContent(102, company.CompanyOib)));
                row.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderFooter(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(109);
            builder.AddAttribute(110, "xs", 12);
            builder.AddAttribute(111, "sm", 12);
            builder.AddAttribute(112, "md", 12);
            builder.AddAttribute(113, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudPaper>(114);
                item.AddAttribute(115, "Class", "d-flex");
                item.AddAttribute(116, "Elevation", 0);
                item.AddAttribute(117, "ChildContent", (RenderFragment)(row =>
                {
                    // This empty flex-grow paper takes up the free width of the d-flex row, so the
                    // two buttons sit at its end.
                    row.OpenComponent<MudPaper>(118);
                    row.AddAttribute(119, "Class", "flex-grow-1 flex-shrink-0 pa-2 mx-1");
                    row.AddAttribute(120, "Elevation", 0);
                    row.CloseComponent();

                    // This call uses sequences 122 to 137, and the next one starts at 138, so the
                    // two buttons' frames never collide.
                    AddNavigationButton(row, 122, "flex-grow-0 flex-shrink-0 align-self-center mx-0",
                        "Ako još nisi korisnik", null, Icons.Material.TwoTone.Login, "Registracija", "/auth/inviteme");
                    AddNavigationButton(row, 138, "flex-grow-0 flex-shrink-0 mx-1 align-self-center",
                        "Vrati se na glavnu stranicu", "ml-5 mud-elevation-0", Icons.Material.TwoTone.HomeWork, "Home", "/homepage/index");
                }));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Reserves sequence numbers sequence through sequence+15 for the paper, tooltip, button
        /// and caption.
        /// </summary>
        private void AddNavigationButton(RenderTreeBuilder builder, int sequence, string paperClass, string tooltip,
            string? buttonClass, string icon, string caption, string url)
        {
            builder.OpenComponent<MudPaper>(sequence);
            builder.AddAttribute(sequence + 1, "Class", paperClass);
            builder.AddAttribute(sequence + 2, "Elevation", 0);
            builder.AddAttribute(sequence + 3, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudTooltip>(sequence + 4);
                paper.AddAttribute(sequence + 5, "Text", tooltip);
                paper.AddAttribute(sequence + 6, "ChildContent", (RenderFragment)(tip =>
                {
                    tip.OpenComponent<MudButton>(sequence + 7);
                    // When buttonClass is null, sequence+8 is simply skipped; the remaining
                    // attributes keep their fixed offsets.
                    if (buttonClass != null)
                    {
                        tip.AddAttribute(sequence + 8, "Class", buttonClass);
                    }
                    tip.AddAttribute(sequence + 9, "Variant", Variant.Text);
                    tip.AddAttribute(sequence + 10, "StartIcon", icon);
                    tip.AddAttribute(sequence + 11, "Color", Color.Primary);
                    tip.AddAttribute(sequence + 12, "Style", "text-transform:none");
                    // The url is captured per call, so each button navigates to its own route.
                    tip.AddAttribute(sequence + 13, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => navigationManager.NavigateTo(url)));
                    tip.AddAttribute(sequence + 14, "ChildContent", (RenderFragment)(text => text.AddContent(sequence + 15, caption)));
                    tip.CloseComponent();
                }));
                paper.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses four sequence numbers, sequence through sequence+3; for example, base 20 uses 20 to
        /// 23, and the next call at 25 stays clear.
        /// </summary>
        private static void AddText(RenderTreeBuilder builder, int sequence, Typo typo, string text)
        {
            builder.OpenComponent<MudText>(sequence);
            builder.AddAttribute(sequence + 1, "Typo", typo);
            builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(content => content.AddContent(sequence + 3, text)));
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            ResetFormValues();
        }

        /// <summary>
        /// Because the adornment callback is created with this as its receiver, the component
        /// re-renders after the flip and the field picks up the new input type and icon.
        /// </summary>
        private void TogglePasswordVisibility()
        {
            if (PasswordVisibility)
            {
                PasswordVisibility = false;
                PasswordInputIcon = Icons.Material.Filled.VisibilityOff;
                PasswordInput = InputType.Password;
            }
            else
            {
                PasswordVisibility = true;
                PasswordInputIcon = Icons.Material.Filled.Visibility;
                PasswordInput = InputType.Text;
            }
        }

        /// <summary>
        /// Clears only the company step; the username and password stay in place for another
        /// attempt.
        /// </summary>
        private void ResetFormValues()
        {
            loginForm.CompanyId = "";
            companyList = null;
        }

        /// <summary>
        /// Posts loginForm as JSON, then takes one of three branches: sign in on a Token reply, ask
        /// for a company on any other success, or report errors on a failure status.
        /// </summary>
        private async Task LoginU()
        {
            string apiCall = "/api/v1/login";
            // Set on every call, so a retry or a company selection sends the token that is current
            // at that moment.
            loginForm.Lang = "HR-hr";
            loginForm.RecaptchaToken = reCAPTCHA_response;
            HttpResponseMessage responseMsg = await http.Client.PostAsJsonAsync(apiCall, loginForm);
            if (responseMsg.IsSuccessStatusCode)
            {
                AppUserInfoDto? appUserInfoDto = await responseMsg.Content.ReadFromJsonAsync<AppUserInfoDto>();
                // Only a Type of "Token" counts as a completed login; any other Type is treated as
                // a request to pick from CompanyList.
                if (appUserInfoDto.Type == "Token")
                {
                    await loginService.Login(appUserInfoDto);
                    await _messageServices.Add("Uspješna prijava ....", EmMessageType.Info);
                    navigationManager.NavigateTo("");
                }
                else
                {
                    await _messageServices.Add("Izaberite tvrtku.", EmMessageType.Info);
                    // Copying into a new list and assigning it makes companyList non-null, which
                    // swaps the submit button for the company table on the next render.
                    companyList = new List<AppUserInfoCompanyDto>(appUserInfoDto.CompanyList);
                }
            }
            else
            {
                ControllerFailedResponse? response = null;
                // If the body can't be read as ControllerFailedResponse, the exception is
                // swallowed and the generic message below is used.
                try
                {
                    response = await responseMsg.Content.ReadFromJsonAsync<ControllerFailedResponse>();
                }
                catch (Exception)
                {
                }
                // For example, Errors ["A", "B"] produces "A | B"; a null response or a null
                // Errors produces "Nepoznata greška.".
                string errors = response?.Errors != null ? String.Join(" | ", response.Errors) : "Nepoznata greška.";
                await _messageServices.Add(errors, EmMessageType.Error);
                // Any failure, including one after a company was picked, returns the page to the
                // credentials step.
                ResetFormValues();
                // Asks the script to reset the widget, so the next attempt can get a new token
                // through CallbackOnSuccess.
                await JS.InvokeAsync<String>("resetCaptcha", "");
            }
        }

        /// <summary>
        /// Reposts the same credentials and token, now with the chosen company's AppCompanyId as
        /// CompanyId.
        /// </summary>
        private async Task odaberiTvrtku(TableRowClickEventArgs<AppUserInfoCompanyDto> eArg)
        {
            loginForm.CompanyId = eArg.Item.AppCompanyId;
            await LoginU();
        }

        // **************************** reCAPTCHA *********************
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Runs on every render, ahead of the first-render check, so the script is loaded
            // before render_recaptcha is invoked.
            await JS.InvokeVoidAsync("loadScript", "Scripts/JsOfReCAPTCHA.js");

            if (firstRender)
            {
                // The DotNetObjectReference lets the script call the JSInvokable methods below;
                // the container id matches the paper in RenderCredentials.
                WidgetId = await JS.InvokeAsync<int>("render_recaptcha", DotNetObjectReference.Create(this), "recaptcha_container", "YOUR_RECAPTCHA_SITE_KEY");
            }
            await base.OnAfterRenderAsync(firstRender);
        }

        [JSInvokable]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void CallbackOnSuccess(string response)
        {
            reCAPTCHA_response = response;
        }

        [JSInvokable]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void CallbackOnExpired()
        {
            reCAPTCHA_response = null;
        }

        /// <summary>
        /// Replaces a null token with an empty string and leaves any other value unchanged.
        /// </summary>
        private void ShowResponse()
        {
            reCAPTCHA_response = reCAPTCHA_response ?? "";
        }
    }
}

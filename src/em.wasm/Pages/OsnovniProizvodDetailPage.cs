/*
 * Blazor page, reachable only by authorized users, that shows one base product chosen by the guid
 * in the route. Child components and a right-hand drawer report which product variation is
 * selected, and that choice is kept in currentSelectedProductId. The selection is cleared on every
 * parameter change and before the drawer navigates to another base product. All navigation to the
 * list, edit and add pages goes through AppNavigation.
 */
using em.wasm.Models.Sifrarnici;
using em.wasm.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace em.wasm.Pages;

[Authorize]
[Route("/osnovniproizvodi/{OsnovniProizvodId:guid}")]
public partial class OsnovniProizvodDetailPage : IDisposable
{
    /// <summary>
    /// Variation currently chosen on the page; Guid.Empty means none. It is set by the click and
    /// load callbacks below.
    /// </summary>
    private Guid currentSelectedProductId = Guid.Empty;
    [Parameter]
    public Guid OsnovniProizvodId { get; set; }
    [Inject]
    private IJSRuntime Js { get; set; }
    [Inject]
    private AppNavigation AppNavigation { get; set; }

    private bool openRight = false;

    protected override void OnParametersSet()
    {
        // Blazor reuses this component when only the route guid changes, so the selection is
        // cleared here to stop a variation of the previous base product from staying selected.
        currentSelectedProductId = Guid.Empty;
    }

    public void Dispose()
    {
    }

    private void IdiNazad()
    {
        AppNavigation.NavigateTo("osnovniproizvodi");
    }
    private void Izmjeni()
    {
        //neophodno da postoji id posebice prilikom add akcije i posebice na stranici kada je neki od detalja učitan ali je OsnovniProizvod Id jos uvijek null
        if (OsnovniProizvodId != Guid.Empty)
            AppNavigation.NavigateTo($"osnovniproizvodieditpage/{OsnovniProizvodId}");
    }

    public void KliknutoNaVarijaciju(Guid proizvodId)
    {
        currentSelectedProductId = proizvodId;
    }

    public void KliknutoNaVarijacijuIzDrawer(Guid osnovniProizvodId)
    {
        currentSelectedProductId = Guid.Empty;
        // Only the route guid changes, so this same page instance gets the new OsnovniProizvodId
        // through OnParametersSet.
        AppNavigation.NavigateTo($"osnovniproizvodi/{osnovniProizvodId}");
    }

    public void ProizvodJeUcitanUAllDetailComponentu(Guid proizvodId)
    {
        currentSelectedProductId = proizvodId;
    }


    private void DodajProzvod()
    {
        AppNavigation.NavigateTo("osnovniproizvodiadd/");
    }

    private void ToggleRightDrawer()
    { 
        // Opens the drawer when it is closed and closes it when it is open.
        openRight = !openRight;
    }
}

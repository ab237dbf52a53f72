/*
 * Shows one product record held by an injected store, drawing a skeleton card while the store
 * reports a detail load and a header card with the record's fields once it has finished. On init
 * the component subscribes to two store events and seeds the displayed record from the store's
 * cached detail, or from an empty response. On each parameter set it asks the store to fetch
 * whenever the cached detail's Id differs from the requested Id. Store events then update the
 * loading flag and the record and queue a re-render. A hidden file input collects picked images
 * into a local list shown as closable chips, header buttons open an edit dialog or go to the add
 * page, and Dispose removes both subscriptions.
 */
using em.wasm.Models.Sifrarnici;
using em.wasm.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using MudBlazor.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace em.wasm.Components
{
    [Authorize]
    public class OsnovniProizvodDetailComponent : ComponentBase, IDisposable
    {

        [Inject] private ISnackbar Snackbar { get; set; }
        [Inject] private IOsnovniProizvodStore OsnovniProizvodStore { get; set; }

        [Inject] private AppNavigation AppNavigation { get; set; }
        [Inject] IDialogService DialogService { get; set; }
        /// <summary>
        /// Requested record Id; when it differs from the store's cached detail Id,
        /// OnParametersSetAsync starts a fetch.
        /// </summary>
        [Parameter] public Guid OsnovniProizvodId { get; set; }

        /// <summary>
        /// Record drawn by the loaded branch; set from the store's detail or an empty response in
        /// OnInitialized and replaced in OnParametersSetAsync and OnDetailStateChanges.
        /// </summary>
        private OsnovniProizvodResponse osnovniProizvod;

        /// <summary>
        /// Subscribes before any fetch starts, so the loading and detail events raised by the fetch
        /// in OnParametersSetAsync already reach this instance.
        /// </summary>
        protected override void OnInitialized()
        {
            //Ensure we always get notified when we should display "loading indicator"
            OsnovniProizvodStore.OnStoreLoadingIndicatorChanged += OnStoreLoadingChange;
            //Ensure we always get notified when we get new data from our store.
            OsnovniProizvodStore.OnDetailStateChanged += OnDetailStateChanges;

            //We have state we already know so lets display it immediately
            if (OsnovniProizvodStore.detail != null)
            {
                osnovniProizvod = OsnovniProizvodStore.detail;
            }
            else
            {
                // The empty response has an empty Id and no nested objects; it is not drawn while
                // IsLoadingNow is still true, which keeps the loaded branch from reading its
                // Katalog, Proizvodjac or JedinicaMjere.
                osnovniProizvod = new OsnovniProizvodResponse();
            }
        }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            // When detail is null, detail?.Id is a null Guid?, which never equals
            // OsnovniProizvodId, so an empty store always triggers a fetch.
            if (OsnovniProizvodStore.detail?.Id != OsnovniProizvodId)
                //Tell our store to get the detail with specified Guid Id
                await PrimiDetaljAsync();
            else
            {
                //Always ensure that we set the state on our own instanse from what's allready present in the store. This is used when we route from diffrent page to same instanse of this Component
                //Or when we navigate for example throug browser history.
                osnovniProizvod = OsnovniProizvodStore.detail;
                // No fetch runs on this path, so no loading-end event will arrive; without this
                // line the skeleton set by IsLoadingNow's initial true would stay on screen.
                IsLoadingNow = false;
            }

        }
        /// <summary>
        /// Starts true so the first render shows the skeleton; cleared either by the cache-hit path
        /// in OnParametersSetAsync or by OnStoreLoadingChange.
        /// </summary>
        public bool IsLoadingNow { get; set; } = true;
        /// <summary>
        /// Builds the markup by hand with fixed sequence numbers, 0 to 109, each unique to its call
        /// site so the renderer's diff can match frames between renders; any new element needs its
        /// own new constant, not a computed value.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // Skeleton branch: a card with a circular avatar placeholder and two text bars, then
            // an early return so nothing from the record is read.
            if (IsLoadingNow)
            {
                __builder.OpenComponent<MudCard>(0);
                __builder.AddAttribute(1, "Elevation", 0);
                __builder.AddAttribute(2, "ChildContent", (RenderFragment)(cardBuilder =>
                {
                    cardBuilder.OpenComponent<MudCardHeader>(3);
                    cardBuilder.AddAttribute(4, "CardHeaderAvatar", (RenderFragment)(avatarBuilder =>
                    {
                        avatarBuilder.OpenComponent<MudSkeleton>(5);
                        avatarBuilder.AddAttribute(6, "SkeletonType", SkeletonType.Circle);
                        avatarBuilder.AddAttribute(7, "Animation", Animation.Wave);
                        avatarBuilder.AddAttribute(8, "Height", "40px");
                        avatarBuilder.AddAttribute(9, "Width", "40px");
                        avatarBuilder.CloseComponent();
                    }));
                    cardBuilder.AddAttribute(10, "CardHeaderContent", (RenderFragment)(contentBuilder =>
                    {
                        contentBuilder.OpenComponent<MudSkeleton>(11);
                        contentBuilder.AddAttribute(12, "Animation", Animation.Wave);
                        contentBuilder.AddAttribute(13, "Width", "20%");
                        contentBuilder.CloseComponent();
                        contentBuilder.AddMarkupContent(14, "\r\n");
                        contentBuilder.OpenComponent<MudSkeleton>(15);
                        contentBuilder.AddAttribute(16, "Animation", Animation.Wave);
                        contentBuilder.AddAttribute(17, "Width", "50%");
                        contentBuilder.AddAttribute(18, "Height", "40px");
                        contentBuilder.CloseComponent();
                    }));
                    cardBuilder.CloseComponent();
                }));
                __builder.CloseComponent();
                return;
            }

            // Loaded branch: title, catalog, producer, unit, catalog number, optional file chips,
            // and the action buttons in the card header.
            __builder.OpenComponent<MudCard>(19);
            __builder.AddAttribute(20, "Elevation", 0);
            __builder.AddAttribute(21, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<MudCardHeader>(22);
                cardBuilder.AddAttribute(23, "CardHeaderContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenComponent<MudText>(24);
                    contentBuilder.AddAttribute(25, "Typo", Typo.h5);
                    contentBuilder.AddAttribute(26, "Color", Color.Secondary);
                    contentBuilder.AddAttribute(27, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddContent(28, osnovniProizvod.Naziv);
                    }));
                    contentBuilder.CloseComponent();
                    contentBuilder.AddMarkupContent(29, "\r\n");

                    contentBuilder.OpenComponent<MudText>(30);
                    contentBuilder.AddAttribute(31, "Typo", Typo.body2);
                    contentBuilder.AddAttribute(32, "Class", "d-inline");
                    contentBuilder.AddAttribute(33, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.OpenComponent<MudTooltip>(34);
                        textBuilder.AddAttribute(35, "Text", "Katalog");
                        textBuilder.AddAttribute(36, "ChildContent", (RenderFragment)(tooltipBuilder =>
                        {
                            // Katalog, Proizvodjac and JedinicaMjere are dereferenced without
                            // checks, so drawing this branch requires all three nested objects on
                            // the record.
                            tooltipBuilder.AddContent(37, osnovniProizvod.Katalog.Naziv);
                            tooltipBuilder.AddMarkupContent(38, " |\r\n");
                        }));
                        textBuilder.CloseComponent();
                        textBuilder.AddMarkupContent(39, "\r\n");

                        textBuilder.OpenComponent<MudTooltip>(40);
                        textBuilder.AddAttribute(41, "Text", "Proizvođač");
                        textBuilder.AddAttribute(42, "ChildContent", (RenderFragment)(tooltipBuilder =>
                        {
                            tooltipBuilder.AddContent(43, osnovniProizvod.Proizvodjac.Naziv);
                            tooltipBuilder.AddMarkupContent(44, " |\r\n");
                        }));
                        textBuilder.CloseComponent();
                        textBuilder.AddMarkupContent(45, "\r\n");

                        textBuilder.OpenComponent<MudTooltip>(46);
                        textBuilder.AddAttribute(47, "Text", "Jedinica mjere osnovnog proizvoda");
                        textBuilder.AddAttribute(48, "ChildContent", (RenderFragment)(tooltipBuilder =>
                        {
                            // Renders as full unit name followed by its short mark in parentheses,
                            // for example a name, then " (", the mark, then ") |".
                            tooltipBuilder.AddContent(49, osnovniProizvod.JedinicaMjere.PuniNaziv);
                            tooltipBuilder.AddContent(50, " (");
                            tooltipBuilder.AddContent(51, osnovniProizvod.JedinicaMjere.Oznaka);
                            tooltipBuilder.AddMarkupContent(52, ") |\r\n");
                        }));
                        textBuilder.CloseComponent();
                    }));
                    contentBuilder.CloseComponent();
                    contentBuilder.AddMarkupContent(53, "\r\n");

                    contentBuilder.OpenComponent<MudText>(54);
                    contentBuilder.AddAttribute(55, "Typo", Typo.body2);
                    contentBuilder.AddAttribute(56, "Color", Color.Default);
                    contentBuilder.AddAttribute(57, "Class", "ml-0 d-inline");
                    contentBuilder.AddAttribute(58, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.OpenComponent<MudTooltip>(59);
                        textBuilder.AddAttribute(60, "Text", "Kataloški broj (prefix)");
                        textBuilder.AddAttribute(61, "ChildContent", (RenderFragment)(tooltipBuilder =>
                        {
                            tooltipBuilder.AddContent(62, osnovniProizvod.KataloskiBroj);
                        }));
                        textBuilder.CloseComponent();
                    }));
                    contentBuilder.CloseComponent();

                    // The chip row is drawn only when at least one picked file is held; with an
                    // empty list the header ends at the catalog number.
                    if (files.Count() > 0)
                    {
                        contentBuilder.OpenComponent<MudText>(63);
                        contentBuilder.AddAttribute(64, "Typo", Typo.body2);
                        contentBuilder.AddAttribute(65, "Color", Color.Primary);
                        contentBuilder.AddAttribute(66, "Class", "ml-0 pl-0  mt-3");
                        contentBuilder.AddAttribute(67, "ChildContent", (RenderFragment)(textBuilder =>
                        {
                            textBuilder.OpenComponent<MudPaper>(68);
                            textBuilder.AddAttribute(69, "Elevation", 0);
                            textBuilder.AddAttribute(70, "Class", "d-inline");
                            textBuilder.AddAttribute(71, "ChildContent", (RenderFragment)(paperBuilder =>
                            {
                                // Every chip reuses sequence numbers 72 to 77, the usual pattern
                                // for frames emitted inside a loop.
                                foreach (var file in files)
                                {
                                    paperBuilder.OpenComponent<MudChip<string>>(72);
                                    paperBuilder.AddAttribute(73, "Variant", Variant.Outlined);
                                    paperBuilder.AddAttribute(74, "Color", Color.Primary);
                                    // The close callback receives the chip itself;
                                    // ClosedUploadedFile uses the chip's Text, set below to the
                                    // file name, to find the files to drop.
                                    paperBuilder.AddAttribute(75, "OnClose", EventCallback.Factory.Create<MudChip<string>>(this, ClosedUploadedFile));
                                    paperBuilder.AddAttribute(76, "Size", MudBlazor.Size.Small);
                                    paperBuilder.AddAttribute(77, "Text", file.Name);
                                    paperBuilder.CloseComponent();
                                }
                            }));
                            textBuilder.CloseComponent();
                        }));
                        contentBuilder.CloseComponent();
                    }
                }));

                cardBuilder.AddAttribute(78, "CardHeaderActions", (RenderFragment)(actionsBuilder =>
                {
                    // The input is hidden; the icon button below renders as a label whose "for"
                    // matches this "fileInput" id, so clicking the button opens the file picker.
                    actionsBuilder.OpenComponent<InputFile>(79);
                    actionsBuilder.AddAttribute(80, "id", "fileInput");
                    // A callback created with this component as receiver re-renders it after
                    // UploadFiles returns, which is how newly picked files appear as chips.
                    actionsBuilder.AddAttribute(81, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, UploadFiles));
                    actionsBuilder.AddAttribute(82, "hidden", true);
                    actionsBuilder.AddAttribute(83, "multiple", true);
                    // The accept list only filters the browser's picker; UploadFiles itself does
                    // not check extensions.
                    actionsBuilder.AddAttribute(84, "accept", ".jpg, .jpeg, .png");
                    actionsBuilder.CloseComponent();
                    actionsBuilder.AddMarkupContent(85, "\r\n");

                    actionsBuilder.OpenComponent<MudTooltip>(86);
                    actionsBuilder.AddAttribute(87, "Text", "Pridruži fotografiju");
                    actionsBuilder.AddAttribute(88, "ChildContent", (RenderFragment)(tooltipBuilder =>
                    {
                        tooltipBuilder.OpenComponent<MudIconButton>(89);
                        tooltipBuilder.AddAttribute(90, "Icon", Icons.Material.Outlined.Image);
                        tooltipBuilder.AddAttribute(91, "Color", Color.Primary);
                        tooltipBuilder.AddAttribute(92, "for", "fileInput");
                        // Rendering the button as a label element is what ties it to the hidden
                        // input through the "for" attribute.
                        tooltipBuilder.AddAttribute(93, "HtmlTag", "label");
                        tooltipBuilder.CloseComponent();
                    }));
                    actionsBuilder.CloseComponent();
                    actionsBuilder.AddMarkupContent(94, "\r\n");

                    actionsBuilder.OpenComponent<MudTooltip>(95);
                    actionsBuilder.AddAttribute(96, "Text", "Izmjena osnovnog proizvoda");
                    actionsBuilder.AddAttribute(97, "ChildContent", (RenderFragment)(tooltipBuilder =>
                    {
                        tooltipBuilder.OpenComponent<MudIconButton>(98);
                        tooltipBuilder.AddAttribute(99, "Icon", Icons.Material.Outlined.Edit);
                        // Clicking runs Izmjeni, which opens the edit dialog only when the shown
                        // record has a non-empty Id.
                        tooltipBuilder.AddAttribute(100, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Izmjeni));
                        tooltipBuilder.AddAttribute(101, "Color", Color.Primary);
                        tooltipBuilder.CloseComponent();
                    }));
                    actionsBuilder.CloseComponent();
                    actionsBuilder.AddMarkupContent(102, "\r\n");

                    actionsBuilder.OpenComponent<MudTooltip>(103);
                    actionsBuilder.AddAttribute(104, "Text", "Novi osnovni proizvod");
                    actionsBuilder.AddAttribute(105, "ChildContent", (RenderFragment)(tooltipBuilder =>
                    {
                        tooltipBuilder.OpenComponent<MudIconButton>(106);
                        tooltipBuilder.AddAttribute(107, "Icon", Icons.Material.Outlined.Add);
                        // Clicking runs DodajProzvod, which navigates to the add page.
                        tooltipBuilder.AddAttribute(108, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DodajProzvod));
                        tooltipBuilder.AddAttribute(109, "Color", Color.Primary);
                        tooltipBuilder.CloseComponent();
                    }));
                    actionsBuilder.CloseComponent();
                }));
                cardBuilder.CloseComponent();
            }));
            __builder.CloseComponent();
        }
        /// <summary>
        /// Picked files, kept as browser file references only; no content is read here. Entries
        /// accumulate across selections and duplicate names are allowed.
        /// </summary>
        IList<IBrowserFile> files = new List<IBrowserFile>();
        /// <summary>
        /// GetMultipleFiles(10) throws if more than ten files are picked at once; the counter also
        /// caps additions at ten per selection. The list grows across selections: picking 3 files
        /// and then 4 leaves 7 entries.
        /// </summary>
        private void UploadFiles(InputFileChangeEventArgs e)
        {
            int i = 0;
            foreach (var file in e.GetMultipleFiles(10))
            {
                i++;
                if (i <= 10)
                    files.Add(file);
            }



        }
        /// <summary>
        /// Writes the chip label to the console, then removes every held file whose name equals it.
        /// Iterating a ToList copy lets files be removed from the original list without breaking
        /// the enumeration. Two files both named "a.jpg" are both dropped by closing either chip.
        /// </summary>
        private void ClosedUploadedFile(MudChip<string> chip)
        {
            Console.WriteLine("Label : " + chip.Text);
            foreach (var f in files.ToList())
            {
                if (f.Name == chip.Text)
                {
                    files.Remove(f);
                }
            }
        }
        #region OtherMethodes

        /// <summary>
        /// Reacts only to loading events whose reason is Detail; other reasons leave the flag
        /// alone.
        /// </summary>
        private void OnStoreLoadingChange(object sender, LoadingStoreIndicatorData loadingStoreIndicatorData)
        {
            if (loadingStoreIndicatorData.LoadIndicatorReason == LoadIndicatorReason.Detail)
            {
                // Re-renders only when the flag actually changes, so repeated events with the same
                // value cause no extra render.
                if (loadingStoreIndicatorData.IsLoadingInProgress != IsLoadingNow)
                {     
                    IsLoadingNow = loadingStoreIndicatorData.IsLoadingInProgress;
                    // InvokeAsync schedules the render on the component's dispatcher, since the
                    // store may raise this event outside it.
                    InvokeAsync(StateHasChanged);
                }
                   
            }
        }

        /// <summary>
        /// Replaces the shown record with whatever the store now holds as detail and queues a
        /// re-render; it does not compare Ids.
        /// </summary>
        private void OnDetailStateChanges()
        {
            osnovniProizvod = OsnovniProizvodStore.detail;
            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Without unsubscribing, a store that outlives this component would keep calling these
        /// handlers and re-rendering a disposed instance.
        /// </summary>
        public void Dispose()
        {
            //Removing our subsciptions to this component.
            OsnovniProizvodStore.OnStoreLoadingIndicatorChanged -= OnStoreLoadingChange;
            OsnovniProizvodStore.OnDetailStateChanged -= OnDetailStateChanges;
        }

        /// <summary>
        /// Only starts the store's fetch; the record itself reaches this component through
        /// OnDetailStateChanges, and the loading flag through OnStoreLoadingChange.
        /// </summary>
        private async Task PrimiDetaljAsync()
        {
                await OsnovniProizvodStore.GetDetailById(OsnovniProizvodId);

        }

        /// <summary>
        /// Navigates to the product list route.
        /// </summary>
        private void IdiNazad()
        {
                AppNavigation.NavigateTo("osnovniproizvodi");
        }

        private void Izmjeni()
        {
            // The placeholder record created in OnInitialized has an empty Id, so clicking edit
            // before real data arrives does nothing.
            if (osnovniProizvod.Id != Guid.Empty)
            {
                var parameters = new DialogParameters();
                // The key "id" must match the parameter name that the dialog component expects.
                parameters.Add("id", osnovniProizvod.Id);
                // Shows the dialog with no header and no close button, at large maximum width. The
                // call is not awaited and its result is not read, so any refreshed data has to
                // come back through the store's events.
                var options = new DialogOptions { NoHeader = true, CloseButton = false,  MaxWidth = MaxWidth.Large };
                DialogService.Show<OsnovniProizvodEdit_Dialog>("", parameters, options);
            }
        }

        private void DodajProzvod(){
            // Navigates to the page for adding a new product.
            AppNavigation.NavigateTo("osnovniproizvodiadd/");
        }

        #endregion
    }
}

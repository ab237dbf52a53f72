/*
 * Lets the user pick several files, reads each one into memory and hands the batch to MedijStore
 * for upload, showing one chip per file. The component subscribes to the store's after-upload
 * event on init and unsubscribes on dispose. Each event only triggers a re-render, and the chips
 * read the saved and uploaded flags from the objects held in datoteke.
 */
using em.wasm.Models.FileUpload;
using em.wasm.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace em.wasm.Components
{
    /// <summary>
    /// Izbor datoteka koje MedijStore uploada i sprema kao medije; prikazuje stanje svake datoteke.
    /// </summary>
    [Authorize]
    public class FileUploadComponent : ComponentBase, IDisposable
    {
        /// <summary>
        /// 20 * 1024 * 1024 = 20,971,520 bytes. This value both rejects files and caps the read
        /// stream.
        /// </summary>
        private const long najvecaVelicina = 20 * 1024 * 1024;

        [Inject] private IMedijStore MedijStore { get; set; }
        [Inject] private IMessagingService _messageServices { get; set; }

        private List<FileUploadComponentModel> datoteke = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddAttribute(1, "Elevation", 0);
            builder.AddAttribute(2, "Class", "pa-2");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(paper =>
            {
                // The InputFile is hidden inside a label styled as a MudButton, so clicking the
                // label opens the browser's file picker.
                paper.OpenElement(4, "label");
                paper.AddAttribute(5, "class", "mud-button-root mud-button mud-button-filled mud-button-filled-primary mud-button-filled-size-medium mud-ripple");
                paper.AddContent(6, "Dodaj datoteke");
                paper.OpenComponent<InputFile>(7);
                paper.AddAttribute(8, "multiple", true);
                paper.AddAttribute(9, "hidden", true);
                paper.AddAttribute(10, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, UploadDatotekaAsync));
                paper.CloseComponent();
                paper.CloseElement();

                foreach (var datoteka in datoteke)
                {
                    paper.OpenComponent<MudChip<string>>(11);
                    // Saved takes precedence over uploaded: a file with both flags shows green and
                    // "spremljeno". A file with neither flag shows the default colour and "čeka".
                    paper.AddAttribute(12, "Color", datoteka.saved ? Color.Success : datoteka.uploaded ? Color.Info : Color.Default);
                    paper.AddAttribute(13, "Text", $"{datoteka.Name} ({(datoteka.saved ? "spremljeno" : datoteka.uploaded ? "uploadano" : "čeka")})");
                    paper.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            MedijStore.OnFileUploadListChangeAfterUpload += OnFileUploadListChange;
        }

        /// <summary>
        /// InvokeAsync moves the re-render onto the component's dispatcher, since the event can be
        /// raised outside it.
        /// </summary>
        private void OnFileUploadListChange(object sender, FileUploadComponentModel datoteka) => InvokeAsync(StateHasChanged);

        private async Task UploadDatotekaAsync(InputFileChangeEventArgs e)
        {
            // Each selection replaces the previous list, so chips from an earlier batch disappear.
            datoteke = new List<FileUploadComponentModel>();
            foreach (var file in e.GetMultipleFiles())
            {
                if (file.Size > najvecaVelicina)
                {
                    await _messageServices.Add($"Datoteka {file.Name} je veća od 20 MB.", EmMessageType.Error);
                    continue;
                }
                using var sadrzaj = new MemoryStream();
                // Oversized files were already skipped, so the stream limit equals the largest
                // accepted size and the copy stays within it.
                await file.OpenReadStream(najvecaVelicina).CopyToAsync(sadrzaj);
                datoteke.Add(new FileUploadComponentModel { Name = file.Name, Size = file.Size, ContentType = file.ContentType, Content = sadrzaj.ToArray() });
            }
            // Renders the waiting chips before the upload call begins.
            StateHasChanged();
            await MedijStore.UploadFiles(datoteke);
        }

        public void Dispose()
        {
            MedijStore.OnFileUploadListChangeAfterUpload -= OnFileUploadListChange;
        }
    }
}

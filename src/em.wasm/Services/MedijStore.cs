/*
 * Uploads files to a storage service as multipart HTTP requests, records each uploaded file as a
 * media entity through the inherited create call, and asks the storage service to delete or fetch
 * files. The constructor points every inherited endpoint at one media path, so the base list,
 * paging, detail, create, edit and remove calls all target it. UploadFiles handles files one after
 * another: after a successful upload it copies the returned url and key onto the item, raises
 * OnFileUploadListChangeAfterUpload, and then calls SaveUploadedToDatabase, which raises the same
 * event again once the record is created.
 */
using em.wasm.Models.FileUpload;
using em.wasm.Models.Reports;
using em.wasm.Models.Sifrarnici;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Net.Http.Json;

namespace em.wasm.Services
{
    public class MedijStore : BaseStore<MedijResponse>, IMedijStore
    {
        /// <summary>
        /// Holds the list last passed to UploadFiles; it is the caller's own list object, so flags
        /// set on its items are visible to the caller.
        /// </summary>
        private IList<FileUploadComponentModel> uploadFileList = new List<FileUploadComponentModel>() { };
        /// <summary>
        /// Raised with the single item that changed: once when its upload succeeds and once more
        /// when its database record is created.
        /// </summary>
        public event EventHandler<FileUploadComponentModel> OnFileUploadListChangeAfterUpload;

        public MedijStore(IMessagingService mservice, BaseEntityService<MedijResponse> baseEntityService, StorageApiHttpClient storageApiHttpClient) : base(mservice, baseEntityService, storageApiHttpClient)
        {
            // Paths are relative; the base store appends "/{id}" for detail, edit and remove, and
            // query parameters for list and paging.
            this._getListlUrl = "api/v1/mediji";
            this._getPagingListlUrl = this._getListlUrl;
            this._getDetaillUrl = "api/v1/mediji";
            this._createDetaillUrl = "api/v1/mediji";
            this._editDetailUrl = "api/v1/mediji";
            this._removeDetaillUrl = "api/v1/mediji";

        }



        public async Task UploadFiles(IList<FileUploadComponentModel> primljenaListaDatotekaZaUpload)
        {
            uploadFileList = primljenaListaDatotekaZaUpload;
            foreach (var fileUploadItem in uploadFileList)
            {
                //Disposing the object when it goes out of scope is the thing that you should do. 
                //When you only have few small objects, you can skip this step and let GC does the job for you, 
                //however, it’s for sure that you should avoid leaving the Stream opening and let GC close it, especially for streams less than 85KB*.
                using (var fileStream = new MemoryStream(fileUploadItem.Content))
                {
                    // Each file gets its own multipart body with two text fields and one file part
                    // named File.
                    MultipartFormDataContent content = new MultipartFormDataContent();
                    content.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data");

                    content.Add(new StringContent("em-sp000"), "BucketName");
                    content.Add(new StringContent("tvornica-programa"), "FolderName");

                    // Encoding as UTF-8 and decoding as ASCII leaves plain ASCII names unchanged,
                    // but each byte of a non-ASCII character becomes '?', so "č" (two UTF-8 bytes)
                    // becomes "??".
                    byte[] bytes = Encoding.UTF8.GetBytes(fileUploadItem.Name);
                    string fileName = Encoding.ASCII.GetString(bytes);
                    // The second argument is the stream buffer size, so Size must be positive and
                    // fit an int, or the conversion or the constructor throws.
                    var fCont = new StreamContent(fileStream, Convert.ToInt32(fileUploadItem.Size));
                    content.Add(fCont, "File", fileName);

                    var request = new HttpRequestMessage(HttpMethod.Post, "/AWSFileUpload")
                    {
                        Content = content 
                    };

                    _messageServices.LoadIndicatorStart("");

                    using (var fileUploadResult = await _storageApiHttpClient.Client.SendAsync(request))
                    {
                        // The indicator is stopped as soon as the response arrives, before its
                        // body is read or the record is saved.
                        _messageServices.LoadIndicatorStop("");




                        if (fileUploadResult.IsSuccessStatusCode)//true ako je rezultat u rasponu od 200-299
                        {
                            var _storageApiResult = await fileUploadResult.Content.ReadFromJsonAsync<StorageApiResultDTO<StorageAPIUploadResultDTO>>();

                            // SaveUploadedToDatabase copies ImageDataUrl and SecretFileName into
                            // the media record, so both must be set before it runs.
                            fileUploadItem.ImageDataUrl = _storageApiResult.Data.Url;
                            fileUploadItem.SecretFileName = _storageApiResult.Data.Key;
                            fileUploadItem.uploaded = true;
                            OnFileUploadListChangeAfterUpload?.Invoke(this, fileUploadItem);
                            //Sada spremi u bazu
                            await SaveUploadedToDatabase(fileUploadItem);


                        }
                        else
                        {
                            // A failed upload is only logged: the item keeps uploaded unset, is
                            // never saved, and the loop moves on to the next file.
                            System.Console.WriteLine("UPLOAD NIJE USPJEŠAN");
                        }
                    }





                }


            }

        }



        public async Task SaveUploadedToDatabase(FileUploadComponentModel fileUploadComponentModel)
        {
            MedijResponse medij = new MedijResponse();

            medij.MediaName = fileUploadComponentModel.Name;
            medij.FileName = fileUploadComponentModel.Name;
            // The size is narrowed to int, which throws if it exceeds the int range.
            medij.MediaSize = Convert.ToInt32(fileUploadComponentModel.Size);
            medij.Type = fileUploadComponentModel.ContentType;
            medij.Description = "";
            medij.MetaTags = "";
            medij.Url = fileUploadComponentModel.ImageDataUrl;
            medij.SecretFileName = fileUploadComponentModel.SecretFileName;
            _messageServices.LoadIndicatorStart("");
            // Posts the record, inserts it at the top of the inherited list, makes it the current
            // detail and raises both state events; on failure it shows the errors and returns the
            // response data.
            var detail = await base.CreateDetailAsync(medij);
            _messageServices.LoadIndicatorStop("");


            // A null result counts as failure: saved stays unset and the event is not raised a
            // second time.
            if (detail!= null)
            {
                fileUploadComponentModel.saved = true;
                OnFileUploadListChangeAfterUpload?.Invoke(this, fileUploadComponentModel);
            }
            else
            {
                System.Console.WriteLine("Greška prilikom dodavanja u bazu");
            }



        }




        public async Task<bool> DeleteFilesAsync(DeleteUploadedFileRequest deleteUploadedFileRequest)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, "/AWSFileUpload/delete-file")
            {
                Content = JsonContent.Create<DeleteUploadedFileRequest>(deleteUploadedFileRequest)
            };



            try
            {
                _messageServices.LoadIndicatorStart("");
                using var postResponse = await _storageApiHttpClient.Client.SendAsync(request);
                _messageServices.LoadIndicatorStop("");

                // True comes back only for a 2xx status whose body has Status set; an error status
                // or any exception caught below gives false.
                if (postResponse.IsSuccessStatusCode)//true ako je rezultat u rasponu od 200-299
                {
                    var _storageApiResult = await postResponse.Content.ReadFromJsonAsync<StorageApiResultDTO<String>>();

                    if (_storageApiResult.Status)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                }
                else
                {
                    System.Console.WriteLine("DeleteFile NIJE uspješno");
                    return false;
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine("DELETE Uploaded File NIJE ok : " + e.Message);
                return false;
            }


        }


        public async Task<string> GetUploadedFile(string url)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, "/AWSFileUpload/get-file");

            try
            {
                _messageServices.LoadIndicatorStart("");
                using var getResponse = await _storageApiHttpClient.Client.SendAsync(request);
                _messageServices.LoadIndicatorStop("");

                if (getResponse.IsSuccessStatusCode)//true ako je rezultat u rasponu od 200-299
                {
                    var _storageApiResult = await getResponse.Content.ReadFromJsonAsync<StorageApiResultDTO<String>>();

                    // The body's Data is returned only when Status is set; a false Status, a
                    // non-success response or a caught exception all give an empty string.
                    if (_storageApiResult.Status)
                    {
                        return _storageApiResult.Data;
                    }
                    else
                    {
                        return "";
                    }

                }
                else
                {
                    System.Console.WriteLine("Get file NIJE uspješno");
                    return "";
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine("GET file nije ok : " + e.Message);
                return "";
            }


        }



    }
}

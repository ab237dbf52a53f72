/*
 * Names the storage bucket and object key of an uploaded file to delete.
 */
namespace em.wasm.Models.FileUpload
{
    public class DeleteUploadedFileRequest
    {
        public string BucketName { get; set; }
        public string Key { get; set; }
    }
}

namespace em.wasm.Models.FileUpload
{
    /// <summary>
    /// Datoteka izabrana za upload i njeno stanje (uploadana, spremljena u bazu).
    /// </summary>
    public class FileUploadComponentModel
    {
        public string Name { get; set; }
        public long Size { get; set; }
        public string ContentType { get; set; }
        public byte[] Content { get; set; }
        public string ImageDataUrl { get; set; }
        public string SecretFileName { get; set; }
        public bool uploaded { get; set; }
        public bool saved { get; set; }
    }
}

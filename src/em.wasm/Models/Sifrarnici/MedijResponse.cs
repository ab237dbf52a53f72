/*
 * Media entity: only the media name is validated, while file name, size, type, description, tags,
 * URL and secret file name describe the stored file.
 */
using System.ComponentModel.DataAnnotations;

namespace em.wasm.Models.Sifrarnici
{
    public class MedijResponse : IBaseEntity
    {
        public Guid Id { get; set; }

        [Required(ErrorMessage = "Upišite naziv medija.")]
        public string MediaName { get; set; }

        public string FileName { get; set; }
        public int MediaSize { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public string MetaTags { get; set; }
        public string Url { get; set; }
        public string SecretFileName { get; set; }
    }
}

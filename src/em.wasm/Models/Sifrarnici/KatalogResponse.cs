/*
 * Catalog entity in which only the name is required; the label may stay empty.
 */
using System.ComponentModel.DataAnnotations;

namespace em.wasm.Models.Sifrarnici
{
    public class KatalogResponse : IBaseEntity
    {
        public Guid Id { get; set; }

        [Required(ErrorMessage = "Upišite naziv.")]
        public string Naziv { get; set; }

        public string Oznaka { get; set; }
    }
}

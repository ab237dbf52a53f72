/*
 * Unit-of-measure entity: both the short label and the full name are required when a form
 * validates it.
 */
using System.ComponentModel.DataAnnotations;

namespace em.wasm.Models.Sifrarnici
{
    public class JedinicaMjereResponse : IBaseEntity
    {
        public Guid Id { get; set; }

        [Required(ErrorMessage = "Upišite oznaku.")]
        public string Oznaka { get; set; }

        [Required(ErrorMessage = "Upišite naziv jedinice mjere.")]
        public string PuniNaziv { get; set; }
    }
}

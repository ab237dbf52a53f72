/*
 * Product status entity with a single required name, keyed by Guid like the other entities.
 */
using System.ComponentModel.DataAnnotations;

namespace em.wasm.Models.Sifrarnici
{
    public class StatusProizvodaResponse : IBaseEntity
    {
        public Guid Id { get; set; }

        [Required(ErrorMessage = "Upišite naziv.")]
        public string Naziv { get; set; }
    }
}

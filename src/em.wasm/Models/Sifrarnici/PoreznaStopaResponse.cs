/*
 * Tax rate entity tied to a tax class through PorezniRazredId; only the name is validated, and the
 * VrijediOd date may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace em.wasm.Models.Sifrarnici
{
    public class PoreznaStopaResponse : IBaseEntity
    {
        public Guid Id { get; set; }

        [Required(ErrorMessage = "Upišite naziv.")]
        public string Naziv { get; set; }

        public string Opis { get; set; }
        public string Color { get; set; }
        public Guid PorezniRazredId { get; set; }
        public decimal Stopa { get; set; }
        public DateTime? VrijediOd { get; set; }
    }
}

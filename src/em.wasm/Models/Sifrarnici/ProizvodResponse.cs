/*
 * Product variation entity tied to a base product by OsnovniProizvodId, with its own code, package
 * quantity, unit, prices, groups and tax classes.
 */
using System.ComponentModel.DataAnnotations;

namespace em.wasm.Models.Sifrarnici
{
    public class ProizvodResponse : IBaseEntity
    {
        public Guid Id { get; set; }

        public Guid OsnovniProizvodId { get; set; }
        public OsnovniProizvodSimpleResponse OsnovniProizvod { get; set; } = new();

        [Required(ErrorMessage = "Upišite naziv varijacije.")]
        public string NazivProizvodaSufix { get; set; }

        public string BarcodeOrCode { get; set; }

        /// <summary>
        /// Range parses both bounds as decimals, so 0 or a negative quantity fails while 0.001
        /// passes; a value above 1000000 also fails.
        /// </summary>
        [Range(typeof(decimal), "0.001", "1000000", ErrorMessage = "Količina pakiranja mora biti veća od 0.")]
        public decimal KolicinaPakiranja { get; set; }

        [Required(ErrorMessage = "Izaberite jedinicu mjere.")]
        public JedinicaMjereResponse JedinicaMjere { get; set; } = new();

        /// <summary>
        /// These three collections start empty, never null, so a new product can be filled without
        /// creating them first.
        /// </summary>
        public List<ProdajnaCijenaResponse> ProdajneCijene { get; set; } = new();
        public List<ProizvodGrupaResponse> ProizvodiGrupe { get; set; } = new();
        public List<PorezniRazredProizvodResponse> PorezniRazrediProizvodi { get; set; } = new();
    }
}

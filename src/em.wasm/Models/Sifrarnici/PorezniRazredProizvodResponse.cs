/*
 * Links a product to one tax class, with an optional VrijediOd date.
 */
namespace em.wasm.Models.Sifrarnici
{
    public class PorezniRazredProizvodResponse
    {
        public PorezniRazredResponse PorezniRazred { get; set; }
        public DateTime? VrijediOd { get; set; }
    }
}

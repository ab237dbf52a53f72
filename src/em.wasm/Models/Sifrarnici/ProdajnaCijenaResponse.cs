/*
 * One selling price of a product: its price list and the MpcEur amount.
 */
namespace em.wasm.Models.Sifrarnici
{
    public class ProdajnaCijenaResponse
    {
        public CjenikResponse Cjenik { get; set; }
        public decimal MpcEur { get; set; }
    }
}

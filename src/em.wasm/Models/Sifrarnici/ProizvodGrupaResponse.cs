/*
 * Wraps one group so a product can list the groups it belongs to.
 */
namespace em.wasm.Models.Sifrarnici
{
    public class ProizvodGrupaResponse
    {
        public GrupaResponse Grupa { get; set; }
    }
}

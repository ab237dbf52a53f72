/*
 * Reduced base product view: only its name and unit of measure, without an Id.
 */
namespace em.wasm.Models.Sifrarnici
{
    public class OsnovniProizvodSimpleResponse
    {
        public string Naziv { get; set; }
        public JedinicaMjereResponse JedinicaMjere { get; set; } = new();
    }
}

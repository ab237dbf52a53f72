using System.ComponentModel.DataAnnotations;

namespace em.wasm.Models.Sifrarnici
{
    public class OsnovniProizvodResponse : IBaseEntity
    {
        public Guid Id { get; set; }

        [Required(ErrorMessage = "Upišite naziv.")]
        public string Naziv { get; set; }

        public string KataloskiBroj { get; set; }
        public JedinicaMjereResponse JedinicaMjere { get; set; }
        public KatalogResponse Katalog { get; set; }
        public ProizvodjacResponse Proizvodjac { get; set; }
    }
}

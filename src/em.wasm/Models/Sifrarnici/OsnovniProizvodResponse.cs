/*
 * Base product entity whose unit of measure, catalog and manufacturer are nested objects rather
 * than ids.
 */
using System.ComponentModel.DataAnnotations;

namespace em.wasm.Models.Sifrarnici
{
    public class OsnovniProizvodResponse : IBaseEntity
    {
        public Guid Id { get; set; }

        [Required(ErrorMessage = "Upišite naziv.")]
        public string Naziv { get; set; }

        public string KataloskiBroj { get; set; }

        /// <summary>
        /// Each reference starts as a new object, so Required is already satisfied before anything
        /// is chosen; the nested Id is then Guid.Empty.
        /// </summary>
        [Required(ErrorMessage = "Izaberite jedinicu mjere.")]
        public JedinicaMjereResponse JedinicaMjere { get; set; } = new();

        [Required(ErrorMessage = "Izaberite katalog.")]
        public KatalogResponse Katalog { get; set; } = new();

        [Required(ErrorMessage = "Izaberite proizvođača.")]
        public ProizvodjacResponse Proizvodjac { get; set; } = new();
    }
}

namespace em.wasm.Models.Sifrarnici
{
    public class ProizvodResponse : IBaseEntity
    {
        public Guid Id { get; set; }

        public Guid OsnovniProizvodId { get; set; }
        public OsnovniProizvodSimpleResponse OsnovniProizvod { get; set; }
        public string NazivProizvodaSufix { get; set; }
        public string BarcodeOrCode { get; set; }
        public decimal KolicinaPakiranja { get; set; }
        public JedinicaMjereResponse JedinicaMjere { get; set; }
        public List<ProdajnaCijenaResponse> ProdajneCijene { get; set; } = new();
        public List<ProizvodGrupaResponse> ProizvodiGrupe { get; set; } = new();
        public List<PorezniRazredProizvodResponse> PorezniRazrediProizvodi { get; set; } = new();
    }
}

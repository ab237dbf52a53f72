namespace em.wasm.Models.Auth
{
    /// <summary>
    /// Odgovor prijave: Type "Token" nosi JWT, inače popis tvrtki korisnika.
    /// </summary>
    public class AppUserInfoDto
    {
        public string Type { get; set; }
        public string Token { get; set; }
        public List<AppUserInfoCompanyDto> CompanyList { get; set; } = new();
    }

    public class AppUserInfoCompanyDto
    {
        public string AppCompanyId { get; set; }
        public string CompanyName { get; set; }
        public string CompanyOib { get; set; }
    }
}

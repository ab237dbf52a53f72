/*
 * Per-entity store interfaces, each a typed IBaseStore registered in DI under its own name; only
 * the base product, product and media stores add members beyond the base contract.
 */
using em.wasm.Models.FileUpload;
using em.wasm.Models.Sifrarnici;

namespace em.wasm.Services
{
    public interface IOsnovniProizvodStore : IBaseStore<OsnovniProizvodResponse>
    {
        /// <summary>
        /// Returns a nullable result, unlike the inherited CreateDetailAsync.
        /// </summary>
        Task<OsnovniProizvodResponse?> CreateOsnovniProizvodAsync(OsnovniProizvodResponse entitet);
    }

    public interface IProizvodStore : IBaseStore<ProizvodResponse>
    {
        Task<ProizvodResponse?> CreateProizvodAsync(ProizvodResponse entitet);
    }

    public interface IKatalogStore : IBaseStore<KatalogResponse> { }

    public interface ICjenikStore : IBaseStore<CjenikResponse> { }

    public interface IJedinicaMjereStore : IBaseStore<JedinicaMjereResponse> { }

    public interface IStatusProizvodaStore : IBaseStore<StatusProizvodaResponse> { }

    public interface IPorezniRazredStore : IBaseStore<PorezniRazredResponse> { }

    public interface IPoreznaStopaStore : IBaseStore<PoreznaStopaResponse> { }

    public interface IProizvodjacStore : IBaseStore<ProizvodjacResponse> { }

    public interface IGrupaStore : IBaseStore<GrupaResponse> { }

    /// <summary>
    /// Media store adds file transfer: upload a list of chosen files, delete one by bucket and key,
    /// and fetch a file by URL; the event carries a single file model after its upload.
    /// </summary>
    public interface IMedijStore : IBaseStore<MedijResponse>
    {
        event EventHandler<FileUploadComponentModel> OnFileUploadListChangeAfterUpload;
        Task UploadFiles(IList<FileUploadComponentModel> primljenaListaDatotekaZaUpload);
        Task<bool> DeleteFilesAsync(DeleteUploadedFileRequest deleteUploadedFileRequest);
        Task<string> GetUploadedFile(string url);
    }
}

/*
 * Holds the eleven stores it receives by injection, so that the cached state of all of them can be
 * reset with one call. Each store is kept only to have CleanStoreVariables called on it.
 */
namespace em.wasm.Services
{
    public class StoreUnitOfWork
    {
        private IKatalogStore _katalogStore;
        private IJedinicaMjereStore _jedinicaMjereStore;
        private IOsnovniProizvodStore _osnovniProizvodStore;
        private IProizvodStore _proizvodStore;
        private ICjenikStore _cjenikStore;
        private IStatusProizvodaStore _statusProizvodaStore;
        private IPorezniRazredStore _porezniRazredStore;
        private IPoreznaStopaStore _poreznaStopaStore;
        private IProizvodjacStore _proizvodjacStore;
        private IGrupaStore _grupaStore;
        private IMedijStore _medijStore;


        /// <summary>
        /// Dependency injection matches these parameters by type, so their order does not have to
        /// follow the field order.
        /// </summary>
        public StoreUnitOfWork(
            IOsnovniProizvodStore osnovniProizvodStore,
            IKatalogStore katalogStore,
            IJedinicaMjereStore jedinicaMjereStore,
            IProizvodStore proizvodStore,
            ICjenikStore cjenikStore,
            IStatusProizvodaStore statusProizvodaStore,
            IPorezniRazredStore porezniRazredStore,
            IPoreznaStopaStore poreznaStopaStore,
            IProizvodjacStore proizvodjacStore,
            IGrupaStore grupaStore,
            IMedijStore medijStore
            )
        {
            _osnovniProizvodStore = osnovniProizvodStore;
            _katalogStore = katalogStore;
            _jedinicaMjereStore = jedinicaMjereStore;
            _proizvodStore = proizvodStore;
            _cjenikStore = cjenikStore;
            _statusProizvodaStore = statusProizvodaStore;
            _porezniRazredStore = porezniRazredStore;
            _poreznaStopaStore = poreznaStopaStore;
            _proizvodjacStore = proizvodjacStore;
            _grupaStore = grupaStore;
            _medijStore = medijStore;
        }

        /// <summary>
        /// Calls CleanStoreVariables on each of the eleven stores in turn. An exception from one
        /// store stops the call, and the stores after it are not cleaned. A new store has to be
        /// added as a field, a constructor parameter, an assignment and a call here, or it keeps
        /// its state.
        /// </summary>
        public void cleanServiceStoreVariables()
        {
            _katalogStore.CleanStoreVariables();
            _osnovniProizvodStore.CleanStoreVariables();
            _jedinicaMjereStore.CleanStoreVariables();
            _proizvodStore.CleanStoreVariables();
            _cjenikStore.CleanStoreVariables();
            _statusProizvodaStore.CleanStoreVariables();
            _porezniRazredStore.CleanStoreVariables();
            _poreznaStopaStore.CleanStoreVariables();
            _proizvodjacStore.CleanStoreVariables();
            _grupaStore.CleanStoreVariables();
            _medijStore.CleanStoreVariables();
        }
    }
}

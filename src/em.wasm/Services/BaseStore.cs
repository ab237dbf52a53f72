using em.wasm.Models;
using Microsoft.Extensions.Options;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Web;
using System.Threading.Tasks;

namespace em.wasm.Services
{
    public class BaseStore<T> : IBaseStore<T> where T : IBaseEntity
    {
        /// <summary>
        /// Vremenski interval okida događaj koji prati da se podaci u listi se promijenili.
        /// </summary>
        private System.Threading.Timer? timerLista;
        /// <summary>
        /// Vremenski interval okida događaj koji prati da se podaci u detaljima se promijenili.
        /// </summary>
        private System.Threading.Timer? timerDetalj;

        public readonly BaseEntityService<T> _baseEntityService;

        public readonly IMessagingService _messageServices;

        public readonly StorageApiHttpClient _storageApiHttpClient;
        /// <summary>
        /// Logička vrijednost koja određuje da se Timer već broji naprijed
        /// Što se tog tiče kada se dogodio event prvi put da se Timer uključio, on se već broji naprijed tj. OnEventIsWaitingForInterval==true 
        /// </summary>
        private bool brojiLiKizoVecList { get; set; }
        /// <summary>
        /// Logička vrijednost koja određuje da se Timer već broji naprijed
        /// Što se tog tiče kada se dogodio event prvi put da se Timer uključio, on se već broji naprijed tj. OnEventIsWaitingForInterval==true 
        /// </summary>
        private bool brojiLiKizoVecDetalj { get; set; }
        /// <summary>
        /// Logička vrijednost koja određuje da je timer u tijeku
        /// </summary>
        private bool timerIsRunningLista { get; set; }
        /// <summary>
        /// Logička vrijednost koja određuje da je timer u tijeku
        /// </summary>
        private bool timerIsRunningDetalj { get; set; }

        /// <summary>
        /// U slučaju uspješnog odgovora, ovaj event se okida.
        /// </summary>
        public event Action OnListStateChanged;
        /// <summary>
        /// U slučaju uspješnog odgovora, ovaj event se okida.
        /// </summary>
        public event Action OnDetailStateChanged;

        /// <summary>
        /// U slučaju pokretanja loadera, ovaj event se okida.
        /// </summary>
        public event EventHandler<LoadingStoreIndicatorData> OnStoreLoadingIndicatorChanged;



        /// <summary>
        /// Metoda koja dohvaća ime metode iz koje je ova metoda pozvana 
        /// </summary>
        /// <param name="method"></param>
        /// <returns></returns>
        public static string GetCurrentMethod([CallerMemberName] string method = "")
        {
            return method;

        }


        /// <summary>
        /// Okida event koji govori među komponentama da se lista promijenila.
        /// </summary>
        public void ListStateChanged() => OnListStateChanged?.Invoke();

        /// <summary>
        /// Okida event koji govori među komponentama da se detalj promijenio.
        /// </summary>
        public void DetailStateChanged() => OnDetailStateChanged?.Invoke();

        /// <summary>
        /// Lista objekata 
        /// </summary>
        public List<T> list { get; set; }



        /// <summary>
        /// Detalj objekta 
        /// </summary>
        public T detail { get; set; }

        /// <summary>
        /// Lista skladiši zatice za indikaciju da se loadira komponenta jer se u nju dohvaćaju podaci.
        /// </summary>
        public List<LoadingStoreIndicatorData> LoadingStoreIndicatorDataList { get; set; } = new List<LoadingStoreIndicatorData>() { };


        /// <summary>
        /// Url za endpoint za edit detalja objekta
        /// </summary>
        public string _editDetailUrl { get; set; } = "";

        /// <summary>
        /// Url za endpoint za dohvatiti listu objekata
        /// </summary>
        public string _getListlUrl { get; set; } = "";


        /// <summary>
        /// Url za endpoint za dohvatiti listu objekata
        /// </summary>
        public string _getPagingListlUrl { get; set; } = "";

        /// <summary>
        /// Url za endpoint za dohvatiti detalj objekta
        /// </summary>
        public string _getDetaillUrl { get; set; } = "";


        /// <summary>
        /// Url za endpoint za kreirati detalj objekta
        /// </summary>
        public string _createDetaillUrl { get; set; } = "";


        /// <summary>
        /// Url za endpoint za brisanje detalja objekta
        /// </summary>
        public string _removeDetaillUrl { get; set; } = "";

        /// <summary>
        /// Metapodaci za stranuvanje
        /// </summary>
        public Metadata metaData { get; set; } = new Metadata();

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="mservice"></param>
        /// <param name="baseEntityService"></param>
        /// <param name="storageApiHttpClient"></param>
        public BaseStore(IMessagingService mservice, BaseEntityService<T> baseEntityService, StorageApiHttpClient storageApiHttpClient)
        {
            _messageServices = mservice;

            _baseEntityService = baseEntityService;

            _storageApiHttpClient = storageApiHttpClient;

            list = new List<T>();
            detail = GetNewTObject();





        }

        /// <summary>
        /// Dohvaća se cijela lista jednog entiteta
        /// </summary>
        /// <returns></returns>
        public async Task<List<T>> GetList(string searchString)
        {
            string urlString = _getListlUrl + "?PageSize=500&SearchString=" + searchString;


            _messageServices.LoadIndicatorStart("");
            loadIndicatorChangeAsync(this.GetType().Name, BaseStore<T>.GetCurrentMethod(), typeof(T).Name, LoadIndicatorReason.List, true);
            var clientResponseResult = await _baseEntityService.GetList(urlString);
            loadIndicatorChangeAsync(this.GetType().Name, BaseStore<T>.GetCurrentMethod(), typeof(T).Name, LoadIndicatorReason.List, false);
            _messageServices.LoadIndicatorStop("");

            if (clientResponseResult.IsSuccess)
            {
                list = clientResponseResult.Data;
                ListStateChanged();
            }
            else
            {
                await _messageServices.Add(String.Join(",", clientResponseResult.Errors), EmMessageType.Error);
                return clientResponseResult.Data;

            }

            return clientResponseResult.Data;
        }
        /// <summary>
        /// Dohvaća se jedna stranica jednog entiteta
        /// </summary>
        /// <param name="pagingParameters">Parametri stranice i pretrage</param>
        /// <returns></returns>
        public async Task GetPagingList(PagingParameters pagingParameters)
        {
            var queryStringParam = new Dictionary<string, string>
            {
                ["pageNumber"] = pagingParameters.PageNumber.ToString(),
                ["pageSize"] = pagingParameters.PageSize.ToString(),
                ["searchString"] = pagingParameters.SearchString,
                ["parentId"] = pagingParameters.ParentId.ToString(),
            };

            string urlString = _getPagingListlUrl + $"?pageNumber={pagingParameters.PageNumber.ToString()}&pageSize={pagingParameters.PageSize.ToString()}" +
             $"&searchString={pagingParameters.SearchString}&parentId={pagingParameters.ParentId.ToString()}";

            _messageServices.LoadIndicatorStart("");
            loadIndicatorChangeAsync(this.GetType().Name, BaseStore<T>.GetCurrentMethod(), typeof(T).Name, LoadIndicatorReason.List, true);
            BaseEntityServiceResponse<PagingResponse<T>> clientResponseResult = await _baseEntityService.GetPagingList(urlString);
            loadIndicatorChangeAsync(this.GetType().Name, BaseStore<T>.GetCurrentMethod(), typeof(T).Name, LoadIndicatorReason.List, false);
            _messageServices.LoadIndicatorStop("");

            if (clientResponseResult.IsSuccess)
            {
                list = clientResponseResult.Data.Items;
                metaData = clientResponseResult.Data.MetaData;
                ListStateChanged();
            }
            else
            {
                await _messageServices.Add(string.Join(",", clientResponseResult.Errors), EmMessageType.Error);

            }



        }

        /// <summary>
        /// Dohvaća se detalj jednog entiteta
        /// </summary>
        /// <returns></returns>
        public async Task<T> GetDetailById(Guid id)
        {
            string urlString = $"{_getDetaillUrl}/{id}";
            _messageServices.LoadIndicatorStart("");
            loadIndicatorChangeAsync(this.GetType().Name, BaseStore<T>.GetCurrentMethod(), typeof(T).Name, LoadIndicatorReason.Detail, true);
            var response = await _baseEntityService.GetOne(urlString);
            loadIndicatorChangeAsync(this.GetType().Name, BaseStore<T>.GetCurrentMethod(), typeof(T).Name, LoadIndicatorReason.Detail, false);
            _messageServices.LoadIndicatorStop("");
            if (response.IsSuccess)
            {
                detail = response.Data;
                DetailStateChanged();
            }
            else
            {
                await _messageServices.Add(String.Join(",", response.Errors), EmMessageType.Error);
                return response.Data;

            }


            return response.Data;
        }

        public async Task<T> EditDetailAsync(T entitet)
        {
            string urlString = _editDetailUrl + "/" + entitet.Id.ToString();

            _messageServices.LoadIndicatorStart("");
            loadIndicatorChangeAsync(this.GetType().Name, BaseStore<T>.GetCurrentMethod(), typeof(T).Name, LoadIndicatorReason.Detail, true);
            var response = await _baseEntityService.PutOne(urlString ?? "", entitet);
            loadIndicatorChangeAsync(this.GetType().Name, BaseStore<T>.GetCurrentMethod(), typeof(T).Name, LoadIndicatorReason.Detail, false);
            _messageServices.LoadIndicatorStop("");


            if (response.IsSuccess)
            {

                var index = list.FindIndex(ind => ind.Id.Equals(response.Data.Id));

                //Ukoliko lista ne sadrži primljeni objekt, dodaj ga na vrh
                if (index == -1)
                {
                    list.Insert(0, response.Data);
                }
                else
                {
                    list[index] = response.Data;
                }

                ListStateChanged();
                await _messageServices.Add("Podatak je spremljen.", EmMessageType.Success);
                return response.Data;
            }
            else
            {
                await _messageServices.Add(String.Join(",", response.Errors), EmMessageType.Error);
                return response.Data;
            }



        }


        public async Task<T> CreateDetailAsync(T entitet)
        {
            string urlString = _createDetaillUrl ?? "";

            _messageServices.LoadIndicatorStart("");
            loadIndicatorChangeAsync(this.GetType().Name, BaseStore<T>.GetCurrentMethod(), typeof(T).Name, LoadIndicatorReason.Detail, true);
            var response = await _baseEntityService.PostOne(urlString ?? "", entitet);
            loadIndicatorChangeAsync(this.GetType().Name, BaseStore<T>.GetCurrentMethod(), typeof(T).Name, LoadIndicatorReason.Detail, false);
            _messageServices.LoadIndicatorStop("");
            if (response.IsSuccess)
            {

                list.Insert(0, response.Data);
                ListStateChanged();

                detail = response.Data;
                DetailStateChanged();



                return response.Data;
            }
            else
            {
                await _messageServices.Add(String.Join(",", response.Errors), EmMessageType.Error);
                return response.Data;

            }


        }


        public async Task<bool> RemoveDetailAsync(T entitet)
        {
            string urlString = $"{_removeDetaillUrl}/{entitet.Id}";

            _messageServices.LoadIndicatorStart("");
            loadIndicatorChangeAsync(this.GetType().Name, BaseStore<T>.GetCurrentMethod(), typeof(T).Name, LoadIndicatorReason.Detail, true);
            BaseEntityServiceResponse<bool> response = await _baseEntityService.DeleteOne(urlString, entitet);
            loadIndicatorChangeAsync(this.GetType().Name, BaseStore<T>.GetCurrentMethod(), typeof(T).Name, LoadIndicatorReason.Detail, false);
            _messageServices.LoadIndicatorStop("");
            if (response.IsSuccess)
            {
                var index = list.FindIndex(ind => ind.Id.Equals(entitet.Id));


                if (index != -1)
                {
                    await _messageServices.Add("Podatak je obrisan.", EmMessageType.Info);
                    list.RemoveAt(index);
                    ListStateChanged();
                }
            }
            return response.Data;
        }




        /// <summary>
        /// Instancira se novi objekt T objekta
        /// </summary>
        /// <returns></returns>
        protected T GetNewTObject()
        {
            return (T)Activator.CreateInstance(typeof(T));
        }



        /// <summary>
        /// Ciste se varijable u store-u.
        /// </summary>
        /// <returns></returns>
        public bool CleanStoreVariables()
        {
            list = new List<T>();
            ListStateChanged();


            detail = GetNewTObject();
            DetailStateChanged();
            return true;
        }


        /// <summary>
        /// Pokretanje loadera u komponenti
        /// Instanciranje objekta LoadingStoreIndicatorData -> isLoadingInProgress true || false
        /// ClassName, MethodName, TypeName -> U indikatoru služi da se u komponenti unutar OnStoreLoadingIndicatorChanged može vidjeti koja je klasa triggerala proces.
        /// </summary>
        private void loadIndicatorChangeAsync(string className, string methodName, string typeName, LoadIndicatorReason razlogIndikacije, bool isLoadingInProgress)
        {
            LoadingStoreIndicatorData loadingStoreIndicatorData = new LoadingStoreIndicatorData()
            {
                ClassName = className,
                MethodName = methodName,
                TypeName = typeName,
                LoadIndicatorReason = razlogIndikacije,
                IsLoadingInProgress = isLoadingInProgress
            };

            if (isLoadingInProgress)
            {
                dodajULoadingListu(loadingStoreIndicatorData);

            }
            else
            {
                brisiULoadingListi(loadingStoreIndicatorData);
            }


        }

        /// <summary>
        /// Dodavanje LoadingStoreIndicatorData u listu
        /// 
        /// </summary>
        private void dodajULoadingListu(LoadingStoreIndicatorData loadingStoreIndicatorData)
        {
            //Dodaj u listu
            LoadingStoreIndicatorDataList.Add(loadingStoreIndicatorData);
            //Pokreni provjeru liste
            kizoBrojiIStartaj(loadingStoreIndicatorData);

        }

        /// <summary>
        /// Brisanje LoadingStoreIndicatorData u listu
        /// 
        /// </summary>
        private void brisiULoadingListi(LoadingStoreIndicatorData loadingStoreIndicatorData)
        {

            var podatak = LoadingStoreIndicatorDataList.Where(r => r.LoadIndicatorReason == loadingStoreIndicatorData.LoadIndicatorReason).FirstOrDefault();

            //Izbaci ga iz liste
            if (podatak != null)
            {
                LoadingStoreIndicatorDataList.Remove(podatak);
            }
            else
            {
                //Stani timer
                //Koji timer -> aktivni indikator.
                if (loadingStoreIndicatorData.LoadIndicatorReason == LoadIndicatorReason.List)
                {
                    // track Timer reference
                    brojiLiKizoVecList = false;
                    stopTimerLista();
                }
                else
                {
                    // track Timer reference
                    brojiLiKizoVecDetalj = false;
                    stopTimerDetalj();
                }

                //Ugasi indikator
                OnStoreLoadingIndicatorChanged?.Invoke(this, loadingStoreIndicatorData);

                //Vrati se
                return;
            }




            //Provjeri treba li se ugasiti indikator
            if (LoadingStoreIndicatorDataList.Where(r => r.LoadIndicatorReason == loadingStoreIndicatorData.LoadIndicatorReason).Count() == 0)
            {
                //Ugasi timer
                //Koji timer -> aktivni indikator.
                if (loadingStoreIndicatorData.LoadIndicatorReason == LoadIndicatorReason.List)
                {
                    // track Timer reference
                    brojiLiKizoVecList = false;
                    stopTimerLista();
                }
                else
                {
                    // track Timer reference
                    brojiLiKizoVecDetalj = false;
                    stopTimerDetalj();
                }

                //Ugasi indikator
                OnStoreLoadingIndicatorChanged?.Invoke(this, loadingStoreIndicatorData);
            }




        }


        /// <summary>
        /// Početno brojanje timera 
        /// </summary>
        /// <param name="loadingStoreIndicatorData"></param>
        private void kizoBrojiIStartaj(LoadingStoreIndicatorData loadingStoreIndicatorData)
        {
            if (loadingStoreIndicatorData.LoadIndicatorReason == LoadIndicatorReason.List)
            {
                if (!brojiLiKizoVecList)
                {
                    // track Timer reference
                    timerLista = new System.Threading.Timer(async (stateInfo) =>
                    {
                        OnStoreLoadingIndicatorChanged?.Invoke(this, loadingStoreIndicatorData);
                        await Task.Factory.StartNew(stopTimerLista);
                    },
                        new System.Threading.AutoResetEvent(false),
                        150, 0);


                    brojiLiKizoVecList = true;

                }
            }
            else
            {
                if (!brojiLiKizoVecDetalj)
                {
                    // track Timer reference
                    timerDetalj = new System.Threading.Timer(async (stateInfo) =>
                    {
                        OnStoreLoadingIndicatorChanged?.Invoke(this, loadingStoreIndicatorData);
                        await Task.Factory.StartNew(stopTimerDetalj);
                    },
                        new System.Threading.AutoResetEvent(false),
                        150, 0);

                    brojiLiKizoVecDetalj = true;

                }
            }
        }


        /// <summary>
        /// Metoda koja zaustavlja ovu instancu timer-a i clean-a taj objekt
        /// </summary>
        private void stopTimerLista()
        {
            // Track Timer Reference
            //There is no a method that only stops the Timer so we need to dispose it and then clean it
            timerLista.Dispose();
            timerIsRunningLista = false;
        }

        /// <summary>
        /// Metoda koja zaustavlja ovu instancu timer-a i clean-a taj objekt
        /// </summary>
        private void stopTimerDetalj()
        {
            // Track Timer Reference
            //There is no a method that only stops the Timer so we need to dispose it and then clean it
            timerDetalj.Dispose();
            timerIsRunningDetalj = false;
        }



    }
}

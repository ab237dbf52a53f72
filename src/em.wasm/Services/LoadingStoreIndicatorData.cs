/*
 * Describes one loading step: the store class, method and entity type that started it, whether it
 * concerns a list or a detail, and whether loading is running.
 */
using System.Collections.Generic;

namespace em.wasm.Services
{
    public enum LoadIndicatorReason { List, Detail }
    public class LoadingStoreIndicatorData
    {
        public string ClassName { get; set; }
        public string MethodName { get; set; }
        public string TypeName { get; set; }
        public LoadIndicatorReason LoadIndicatorReason { get; set; }
        public bool IsLoadingInProgress { get; set; }

    }
}

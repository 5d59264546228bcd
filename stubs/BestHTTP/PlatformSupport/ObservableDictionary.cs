// Stand-in for the ObservableDictionary that BestHTTP ships (PlatformSupport.Collections.ObjectModel),
// here a plain dictionary: SocketOptions.AdditionalQueryParams holds the query parameters in one.
using System.Collections.Generic;

namespace PlatformSupport.Collections.ObjectModel
{
    public class ObservableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}

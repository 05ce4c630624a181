using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using SymeBex.Extras.Helpers;
using static SymeBex.Helpers.Enumerable;

namespace SymeBex.Extras.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Copies source into sync now and after every change, on the UI thread. The handler is
        /// never detached, so source keeps sync referenced.
        /// </summary>
        public static void SyncCollection<T>(this IList<T> sync, ObservableCollection<T> source)
        {
            //We need to do this initially so that our collection is equal to the source
            sync.MakeEqualTo(source);

            var LambdaHandler = new NotifyCollectionChangedEventHandler((s, e) =>
            {
                AppDispatcher.Instance.Invoke(() =>
                {
                    sync.MakeEqualTo(source);
                });
            });
            //When source collection changes we need to update ourselves
            source.CollectionChanged += LambdaHandler;
        }
    }
}

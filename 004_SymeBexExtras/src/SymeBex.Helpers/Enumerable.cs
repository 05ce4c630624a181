using System.Collections.Generic;
using System.Linq;

namespace SymeBex.Helpers
{
    public static class Enumerable
    {
        /// <summary>
        /// Changes the list, removing and inserting only what differs, until it holds the source's items in the source's order.
        /// </summary>
        public static void MakeEqualTo<T>(this IList<T> list, IEnumerable<T> source)
        {
            // The source is enumerated only once.
            List<T> items = source.ToList();
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (!items.Contains(list[i]))
                    list.RemoveAt(i);
            }

            for (int i = 0; i < items.Count; i++)
            {
                if (i < list.Count && EqualityComparer<T>.Default.Equals(list[i], items[i]))
                    continue;

                // A matching item found later in the list is moved up to i rather than inserted a
                // second time.
                int at = list.Skip(i).ToList().IndexOf(items[i]);
                if (at >= 0)
                    list.RemoveAt(i + at);
                list.Insert(i, items[i]);
            }

            // This drops extra duplicates. For example, list [a, a] with source [a] keeps both in
            // the first loop and ends as [a].
            while (list.Count > items.Count)
                list.RemoveAt(list.Count - 1);
        }
    }
}

/*
 * Keeps values in ascending order of a key that keyfunc extracts and the supplied comparer
 * compares, and exposes them as a read-only list. Add checks both ends first, and otherwise
 * searches for the first element whose key is not smaller. The order holds only if the list starts
 * sorted and changes only through Add.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace SelviTro
{
    public abstract class SortedList <K, V> : IReadOnlyList<V>
    {
        private List<V> list_;
        protected IComparer<K> comparer_;
        protected Func<V, K> keyfunc_;

        public SortedList(Func<V, K> keyfunc, IComparer<K> comparer)
        {
            list_ = new List<V>();

            comparer_ = comparer;
            keyfunc_ = keyfunc;
        }

        public SortedList(List<V> sorted_list, Func<V,K> keyfunc, IComparer<K> comparer)
        {
            // The given list becomes the backing store as it is, neither sorted nor copied, so it
            // must already be in key order.
            list_ = sorted_list;
            comparer_ = comparer;
            keyfunc_ = keyfunc;
        }

        public void Add(V item)
        {
            int lcount = list_.Count;
            K k = keyfunc_(item);

            if ( lcount == 0 )
            {
                list_.Add(item);
                return;
            }

            // An equal key goes after existing ones at the tail, but before them at the head or in
            // the middle.
            if (comparer_.Compare(k, keyfunc_(list_[lcount - 1])) >= 0)
            {
                list_.Add(item);
                return;
            }


            if ( comparer_.Compare(k, keyfunc_(list_[0])) <= 0 )
            {
                list_.Insert(0, item);
                return;
            }

            // Its somewhere in the "middle"
            int first = FindFirstIndexGreaterOrEqual(k);
            list_.Insert(first, item);
        }

        public V this[int index]
        {
            get
            {
                return list_[index];
            }
        }

        public int Count
        {
            get
            {
                return list_.Count;
            }
        }

        public IEnumerator<V> GetEnumerator()
        {
            return list_.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list_.GetEnumerator();
        }

        // Find is a binary search
        public int FindFirst(K key)
        {
            int at = FindFirstIndexGreaterOrEqual(key);
            // at is -1 when no key is greater than or equal to key; otherwise a different key at
            // that position means there is no exact match.
            if (at < 0 || comparer_.Compare(key, keyfunc_(list_[at])) != 0)
            {
                return -1;
            }
            return at;
        }

        /// <summary>
        /// The binary phase moves il only past elements known to be smaller, so il never
        /// overshoots, and the linear scan then steps to the exact first key &gt;= key. For keys
        /// [1,3,3,5] and key 3 the result is 1. With end_on_fail, a key larger than all others
        /// gives Count instead of -1, and an empty list gives 0.
        /// </summary>
        public int FindFirstIndexGreaterOrEqual(K key, bool end_on_fail = false)
        {
            int lcount = list_.Count;
            int il = 0, ir = lcount - 1;

            while (il < ir)
            {
                int im = (ir + il) / 2;

                if (comparer_.Compare(keyfunc_(list_[im]), key) < 0)
                {
                    il = im + 1;
                }
                else
                {
                    ir = im - 1;
                }
            }

            while (il < lcount && comparer_.Compare(keyfunc_(list_[il]), key) < 0)
            {
                il++;
            }

            // il is the first index that item key is >= the key
            if (end_on_fail)
                return il;

            return il < lcount ? il : -1;
        }
    }
}

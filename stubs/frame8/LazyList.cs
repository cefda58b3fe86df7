// Stand-in for the Optimized ScrollView Adapter's LazyList: a list of a set length whose items are made
// by a factory the first time they are read.
using System;
using System.Collections.Generic;

namespace frame8.ScrollRectItemsAdapter.Util
{
    public class LazyList<T>
    {
        readonly Func<int, T> newValueCreator;
        readonly Dictionary<int, T> values = new Dictionary<int, T>();

        public LazyList(Func<int, T> newValueCreator, int count)
        {
            this.newValueCreator = newValueCreator;
            Count = count;
        }

        public int Count { get; private set; }

        public T this[int index]
        {
            get
            {
                if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException("index");
                T value;
                if (!values.TryGetValue(index, out value)) values[index] = value = newValueCreator(index);
                return value;
            }
            set { values[index] = value; }
        }
    }
}

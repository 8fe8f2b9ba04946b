// Stand-in for the host's list helpers.
using System;
using System.Collections.Generic;

namespace Selnevel.VeinApp.Common.Utilities
{
    /// <summary>
    /// A list that sorts stably by several keys: the first comparison that is not zero decides.
    /// </summary>
    public class ExtensionList<T> : List<T>
    {
        /// <summary>
        /// A copy of the items.
        /// </summary>
        public ExtensionList(IEnumerable<T> items)
            : base(items)
        {
        }

        /// <summary>
        /// Sorts stably by the comparisons in order.
        /// </summary>
        public void Sort(params Comparison<T>[] comparisons)
        {
            List<T> items = new List<T>(this);
            List<int> order = new List<int>();
            for (int index = 0; index < items.Count; index++)
            {
                order.Add(index);
            }
            order.Sort((x, y) =>
            {
                foreach (Comparison<T> comparison in comparisons)
                {
                    int result = comparison(items[x], items[y]);
                    if (result != 0)
                    {
                        return result;
                    }
                }
                return x.CompareTo(y);
            });
            this.Clear();
            order.ForEach(index => this.Add(items[index]));
        }
    }
}

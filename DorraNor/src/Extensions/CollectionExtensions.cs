using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DorraNor.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Copies the sequence, in order, into a new ObservableCollection.
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            return new ObservableCollection<T>(source);
        }
    }
}

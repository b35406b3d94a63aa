// Stand-in for GMap.NET, which no registry here serves: the collections that report their changes.
using System;
using System.Collections.ObjectModel;

namespace GMap.NET.ObjectModel
{
    public delegate void NotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e);

    /// <summary>
    /// Carries nothing here, unlike the arguments GMap.NET's collections raise, which give the
    /// action and the items.
    /// </summary>
    public class NotifyCollectionChangedEventArgs : EventArgs
    {
    }

    public class ObservableCollectionThreadSafe<T> : Collection<T>
    {
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            Changed();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Changed();
        }

        protected override void SetItem(int index, T item)
        {
            base.SetItem(index, item);
            Changed();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Changed();
        }

        void Changed()
        {
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs());
        }
    }
}

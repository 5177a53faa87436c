using System;
using System.Collections.Generic;
using Holdem.Controls;

namespace Holdem.Collections
{
    /// <summary>
    /// Game array list
    /// </summary>
    class GameList<T> : List<T>
    {
        public GameList()
        {
        }

        /// <summary>
        /// Copy of the items, with no listeners
        /// </summary>
        public GameList(IEnumerable<T> collection)
            : base(collection)
        {
        }

        /// <summary>
        /// Takes the listeners of list, whose place this copy takes
        /// </summary>
        public void TakeListeners(GameList<T> list)
        {
            Changed = list.Changed;
            ChangedRange = list.ChangedRange;
        }

        /// <summary>
        /// Raise changed event
        /// </summary>
        public event EventHandler<StateEventArgs> Changed;

        /// <summary>
        /// Raise change event
        /// </summary>
        public event EventHandler<StateEventArgs> ChangedRange;

        /// <summary>
        /// On change
        /// </summary>
        protected virtual void OnChanged(StateEventArgs e)
        {
            if (Changed != null)
            {
                Changed(this, e);
            }
        }

        /// <summary>
        /// On change
        /// </summary>
        protected virtual void OnChangedRange(StateEventArgs e)
        {
            if (ChangedRange != null)
            {
                ChangedRange(this, e);
            }
        }

        /// <summary>
        /// Add item and raise change
        /// </summary>
        public new void Add(T item)
        {
            // Hidden with new rather than overridden, so a call through a List<T> or IList<T>
            // reference skips this method and raises no event.
            base.Add(item);

            OnChanged(new StateEventArgs(item));
        }

        /// <summary>
        /// Add item and raise change if event
        /// </summary>
        public void Add( T item, bool isEvent )
        {
            base.Add( item );

            if( isEvent )
            {
                OnChanged( new StateEventArgs( item ) );
            }
        }

        /// <summary>
        /// Add range of items
        /// </summary>
        public new void AddRange(IEnumerable<T> item)
        {

            foreach (var it in item)
            {
                // Resolves to the Add above, so each item raises its own Changed. Adding three
                // items raises three events, and ChangedRange never fires.
                Add(it);
            }
        }

        /// <summary>
        /// Add range of items and raise change if event
        /// </summary>
        public void AddRange( IEnumerable<T> item, bool isEvent )
        {

            base.AddRange( item );

            if( isEvent )
            {
                // One ChangedRange for the whole batch, carrying the sequence passed in rather
                // than single items.
                OnChangedRange( new StateEventArgs( item ) );
            }
        }

        /// <summary>
        /// Remove item
        /// </summary>
        public new void Remove(T item)
        {
            // Removal raises no event.
            base.Remove(item);
        }

        /// <summary>
        /// remove where
        /// </summary>
        public new void RemoveAll(Predicate<T> match)
        {
            base.RemoveAll( match );
        }

        /// <summary>
        /// Insert and raise change
        /// </summary>
        public new void Insert(int index, T item)
        {
            base.Insert( index, item );

            // Listeners get the index here, whereas Add passes the item itself.
            OnChanged(new StateEventArgs(index));
        }
    }
}

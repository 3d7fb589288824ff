/*
 * Keeps a typed list of child components in step with its container's component map. Add, Insert,
 * Remove, indexer set and Clear all pass through overrides that also change Container.Components
 * under each item's Delimiter. AddRange writes straight into the inner Items, so the map is left
 * untouched. Container must be set before any of those changes, because every override reads it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalsaZa.Collab;
using GalsaZa.Collab.Calendar;

namespace Actions
{
    /// <summary>
    /// Typed list of the child components of one name. Adding or removing an item changes the
    /// container's component map; AddRange only fills the list from that map.
    /// </summary>
    internal class ComponentList<T, Impl> : Collection<T>, IComponentList<T>
        where T : class, IComponent
        where Impl : T, new()
    {
        public IComponent Container { get; set; }

        /// <summary>
        /// Skips InsertItem on purpose: going through Add would put each item into
        /// Container.Components again, so the map would hold it twice.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            foreach (T item in items)
                Items.Add(item);
        }

        public T CreateComponent()
        {
            return new Impl();
        }

        /// <summary>
        /// The map list for a delimiter is created on first insert. The item is always appended
        /// there, so inserting at index 0 still puts it last in the map.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            IList<IComponent> list;
            if (!Container.Components.TryGetValue(item.Delimiter, out list))
            {
                list = new List<IComponent>();
                Container.Components.Add(item.Delimiter, list);
            }
            list.Add(item);
        }

        protected override void RemoveItem(int index)
        {
            IList<IComponent> list;
            // this[index] is read before base.RemoveItem shifts the list. List.Remove drops only
            // the first matching entry from the map list.
            if (Container.Components.TryGetValue(this[index].Delimiter, out list))
                list.Remove(this[index]);
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, T item)
        {
            // Replacement is a remove followed by an insert, so the map drops the old item and
            // appends the new one at its end.
            RemoveItem(index);
            InsertItem(index, item);
        }

        protected override void ClearItems()
        {
            // Removing from the end one at a time, instead of calling base.ClearItems, takes each
            // item out of the map as well.
            while (Count > 0)
                RemoveItem(Count - 1);
        }
    }
}

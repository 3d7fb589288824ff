/*
 * A typed component list that can also create new components of its type.
 */
using System.Collections.Generic;

namespace GalsaZa.Collab.Calendar
{
    public interface IComponentList<T> : IList<T>, ICollection<T>, IEnumerable<T>, System.Collections.IEnumerable where T : class, IComponent
    {
        T CreateComponent();
    }
}

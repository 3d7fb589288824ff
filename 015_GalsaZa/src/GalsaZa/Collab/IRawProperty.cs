using System.ComponentModel;

namespace GalsaZa.Collab
{
    public interface IRawProperty
    {
        /// <summary>
        /// Hidden from completion. Compound components are addressed by index, and each holds
        /// several values.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void SetCompoundValueComponent(int componentIndex, string[] component);

        [EditorBrowsable(EditorBrowsableState.Never)]
        string[] GetCompoundValueComponent(int componentIndex);
    }
}

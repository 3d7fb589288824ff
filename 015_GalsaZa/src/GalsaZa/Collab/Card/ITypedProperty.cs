/*
 * Property holding an array of ExtendibleEnum values, which compare by name ignoring case.
 */
namespace GalsaZa.Collab.Card
{
    public interface ITypedProperty<T> : IProperty where T : ExtendibleEnum
    {
        T[] Types { get; set; }
    }
}

/*
 * A text property whose value is an array of resource strings.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IResources : ITextProperty, IProperty, ILanguage, IAltRepParam
    {
        string[] Resources { get; set; }
    }
}

/*
 * Pairs a status from the UpdateResult enum with a text message describing an update outcome.
 */
namespace GalsaZa.CodeUpdate.CodeAnalysys
{
    public class CodeItemUpdateResult
    {
        public string Message { get; set; }
        public UpdateResult Result { get; set; }
    }
    public enum UpdateResult
    {
        Ok = 0,
        Info = 1,
        NothingToUpdate = 2,
        ItemNotFound = 3,
        Critical = 4
    }
}

/*
 * Reports whether offline content exists, with a message to go with the answer.
 */
namespace RalreLor
{
    public class OfflineContentExistResult
    {
        public bool ContentExists { get; set; }
        public string ReturnMessage { get; set; }
    }
}

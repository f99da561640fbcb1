/*
 * Holds an empty-state message with a list-display flag and a line count.
 */
namespace RalreLor
{
    public class EmptyMessageModel
    {
        public string EmptyMessage { get; set; }
        public bool DisplayAsList { get; set; }
        public int DisplayLines { get; set; }
    }
}

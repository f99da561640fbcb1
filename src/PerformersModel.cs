/*
 * Pairs a performer type with a single string of performer names.
 */
namespace RalreLor
{
    public class PerformersModel
    {
        public string PerformerType { get; set; }
        public string PerformerNames { get; set; }
    }
}

namespace IXRARIX.OpenGLDesigner
{
    /// <summary>
    /// Hands out ids for throwaway model-view entities (e.g. the temporary insert a command
    /// builds to measure a symbol); each call gives the next id of the process.
    /// </summary>
    public static class ModelViewManager
    {
        private static int currentFilter = -1000000;

        public static int IncrementCurrentFilter()
        {
            return System.Threading.Interlocked.Decrement(ref currentFilter);
        }
    }
}

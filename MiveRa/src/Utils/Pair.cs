namespace MiveRa.Utils
{
    /// <summary>
    /// Pair object
    /// </summary>
    /// <typeparam name="T1">First</typeparam>
    /// <typeparam name="T2">Second</typeparam>
    public class Pair<T1, T2>
    {
        /// <summary>
        /// Both values are set once in the constructor; there are no setters.
        /// </summary>
        private T1 _t1;
        private T2 _t2;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="t1">First</param>
        /// <param name="t2">Second</param>
        public Pair(T1 t1, T2 t2)
        {
            // Stores the arguments as given, and null is allowed for reference types.
            _t1 = t1;
            _t2 = t2;
        }
        /// <summary>
        /// First object
        /// </summary>
        public T1 First
        {
            get { return _t1; }
        }

        /// <summary>
        /// Second object
        /// </summary>
        public T2 Second
        {
            get { return _t2; }
        }
    }
}

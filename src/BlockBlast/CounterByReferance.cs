namespace BlockBlast
{
    /// <summary>
    /// A count shared by reference: every running animation adds one and removes it when it ends.
    /// </summary>
    public class CounterByReferance
    {
        public int Count;
    }
}

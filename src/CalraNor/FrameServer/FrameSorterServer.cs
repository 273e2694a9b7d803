namespace CalraNor.FrameServer
{
    /// <summary>
    /// A named frame server endpoint; RenbeviaScandaInit holds the "Sorter" and "Monitor" ones.
    /// The client serves no frames through them yet.
    /// </summary>
    public class FrameSorterServer
    {
        public FrameSorterServer(string name)
        {
        }
    }
}

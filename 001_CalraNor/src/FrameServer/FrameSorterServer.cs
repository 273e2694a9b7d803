namespace CalraNor.FrameServer
{
    /// <summary>
    /// A named frame server endpoint; RenbeviaScandaInit holds the "Sorter" and "Monitor" ones.
    /// </summary>
    public class FrameSorterServer
    {
        public string Name { get; private set; }

        public FrameSorterServer(string name)
        {
            Name = name;
        }
    }
}

using System;

namespace CalraNor.Common.Eargs
{
    /// <summary>
    /// Event data of one tick of TimeTickManager.
    /// </summary>
    public class EargsTimeTick : EventArgs
    {
    }
}

/*
 * Event arguments holding a single settable operator name string.
 */
using System;

namespace CalraNor.Database.Eargs
{
    public class EargsReleaseDbOperator : EventArgs
    {
        public string OperatorName { get; set; }
    }
}

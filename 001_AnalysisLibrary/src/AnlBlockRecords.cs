/*
 * A List of BlockRec with nothing added; the sequence constructor copies references, not the
 * records themselves.
 */
using System.Collections.Generic;

namespace AnalysisLibrary
{
    public sealed class AnlBlockRecords : List<BlockRec>
    {
        public AnlBlockRecords()
        {
        }
        public AnlBlockRecords(int capacity)
            : base(capacity)
        {
        }
        public AnlBlockRecords(IEnumerable<BlockRec> steps)
            : base(steps)
        { }
    }
}

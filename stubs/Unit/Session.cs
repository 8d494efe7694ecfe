using System.IO;

namespace UnitStandIn
{
    /// <summary>Answers the unit's text protocol on one byte stream (TCP, or the ISOBUS byte stream).</summary>
    public class Session
    {
        readonly Unit unit;
        readonly Stream stream;

        public Session(Unit unit, Stream stream)
        {
            this.unit = unit;
            this.stream = stream;
        }

        /// <summary>Reads requests and answers them until the stream ends.</summary>
        public void Run()
        {
        }
    }
}

namespace UnitStandIn
{
    /// <summary>The unit's plain state, changed by the requests of every session (lock it).</summary>
    public partial class Unit
    {
        public readonly string Tag;
        public readonly string SystemType;

        public Unit(string tag, string systemType)
        {
            Tag = tag;
            SystemType = systemType;
        }
    }
}

namespace CalvoVia.DDCanProtocol
{
    public class DDCanMsg:CanMsg
    {
        public string CmdName;
        public string SubCmdName;

        // ---- Method to send to a Load Cell Module -----
        public void Send(ControlFunction cf)
        {
            // Builds the identifier from the fixed values 7 and 239, the module's SA and the
            // network's debug address, then sends.
            EncodeID(7, IsoD.PF_PROPA, cf.SA, cf.networkInfo.DebugSA);
            cf.networkInfo.CAN_Send(this);
        }

    }
}

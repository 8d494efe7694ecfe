/*
 * Base for weight commands: the constructor fixes Data[0] at 0x20, and each subclass then writes
 * one CmdId code into Data[1] followed by its own parameters. Sending comes from DDCanMsg.
 */
namespace CalvoVia.DDCanProtocol
{
    public class WeightCmd : DDCanMsg
    {
        // ---- Weight Comand Costructor ----
        public WeightCmd()
        {
            CmdName = "Weight Command";
            Data[0] = 0x20;
        }

        public enum CmdId
        {
            Inactive = 0x00,
            SetChannelFilterLevel = 0x01,
            SetChannelFilterResolution = 0x02,
            UnlockWeight = 0x03,
            LockWeight = 0x04,
            MasterWeightCalibration = 0x05,
            SetOutPWM = 0x06,
            WeightTare = 0x07,
            SetWeightMultiplier = 0x08,
            UT_Ctrl_ON_OFF = 0x32,
            INFO_ON_OFF = 0x64,
            TILT_ON_OFF = 0x65,
            REFERENCE_GET_DEL = 0x66
        }
    }
}

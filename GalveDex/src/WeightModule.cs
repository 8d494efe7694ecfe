/*
 * Sets a DPesa device up as either WM or WBlock: SetWM picks the device type and the parameter
 * indices, and LeggiStats moves STRUTT_WEIGHT for WBlock after the base read. The constructor
 * builds one DDEasyFiles and one FeederMixer around this instance, and GetFeederMixer returns that
 * same FeederMixer.
 */
using System.Xml.Serialization;

namespace GalveDex
{
    /// <summary>
    /// Class for the WeightModule.
    /// </summary>
    public class WeightModule : DPesa
    {
        public bool IsWBlock;
        public GalveDex.Classes.FeederMixer feederMixer;
        public DDEasyFiles ddEasyFiles;

        public WeightModule()
        {
            ddEasyFiles = new DDEasyFiles(this);
            feederMixer = new GalveDex.Classes.FeederMixer(this, 50, 40, 20, 40, 20);
        }

        public void SetWM(bool isWBlock)
        {
            IsWBlock = isWBlock;
            // WM spaces its parameter indices four apart, from 0 to 36, and uses STRUTT_WEIGHT 0.
            // WBlock uses indices 6–16, also sets the zero and calibration indices, and starts
            // with STRUTT_WEIGHT 8.
            if (!IsWBlock)
            {
                DeviceType = DDevices.WM;
                PAR_DIV_PESO_CH0 = 0;
                PAR_VEL_PESO_CH0 = 4;
                PAR_NR_CALIBRAZIONE_CH0 = 8;
                PAR_DEC_PESO_CH0 = 12;
                PAR_COEFF_CONV_LK_CH0 = 16;
                PAR_CELL_COUNT_CH0 = 20;
                PAR_CELL_CAP_CH0 = 24;
                PAR_CELL_SENS_CH0 = 28;
                PAR_RANGE_AUTO_ZERO_CH0 = 32;
                PAR_TEMPO_AUTO_ZERO_CH0 = 36;
                STRUTT_WEIGHT = 0;
            }
            else
            {
                DeviceType = DDevices.WBlock;
                PAR_CELL_CAP_CH0 = 6;
                PAR_CELL_SENS_CH0 = 7;
                PAR_CELL_COUNT_CH0 = 8;
                PAR_TEMPO_AUTO_ZERO_CH0 = 9;
                PAR_NR_CALIBRAZIONE_CH0 = 11;
                PAR_DIV_PESO_CH0 = 12;
                PAR_VEL_PESO_CH0 = 13;
                PAR_DEC_PESO_CH0 = 14;
                PAR_COEFF_CONV_LK_CH0 = 15;
                PAR_RANGE_AUTO_ZERO_CH0 = 16;
                PAR_ZERO = 0;
                PAR_CAL_30 = 1;
                PAR_CALIBRAZIONE = 2;
                PAR_CAL_ZERO = 5;
                STRUTT_WEIGHT = 8;
            }
        }

        public override bool LeggiStats(int NoStats)
        {
            string LetturaNumDB = "";

            bool ret = base.LeggiStats(NoStats);

            if (IsWBlock == true)              
            {
                // For WBlock the weight structure becomes the last of NumeroTotaleStrutture, so 9
                // structures give 8. For WM the value set by SetWM stays.
                STRUTT_WEIGHT = NumeroTotaleStrutture - 1;
            }
            return ret;
        }

        public override GalveDex.Classes.FeederMixer GetFeederMixer()
        {
            return feederMixer;
        }
    }
}

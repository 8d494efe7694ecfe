/*
 * Builds an in-memory model of a device's inputs, outputs and motors and polls each one over a
 * text command channel. CreaControllo asks the device how many channels of each kind it has,
 * creates one object per channel numbered from 1, and gives each object its own user control.
 * Every object goes into its typed list and also into ListIOBase. Each object's GetStatus sends
 * its own status command through the owning DEcu's InviaRicevi, splits the reply on semicolons and
 * parses the fields as hexadecimal into its properties. The lists are null until CreaControllo has
 * run.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalvoVia;

namespace GalveDex {
    // *********************************************************
    // *********************************************************
    #region DDException
    public class DDException : ApplicationException {
        public DDException(string Message) : base(Message) { }
    }
    #endregion
    // *********************************************************
    // *********************************************************
    #region EasyFile
    public class EasyFile {
        public int                  Numero;
        public int                  Used;
        public int                  Size;
        public int                  StartAdd;
        public int                  MaxSize;
        public string               Nome;
        public int                  Tipo;
        public int                  Media;
        public string               TipoStr;

        /// <summary>
        /// Starts as an empty string, whereas the other string fields start as null.
        /// </summary>
        public string               PercorsoFileOrigine = "";
    }

    #endregion
    // *********************************************************
    // *********************************************************
    #region DEcu
    public class DEcu : DDevice {
        public int                  InputCount;
        public int                  OutputCount;
        public int                  MotorCount;

        public List<Input>          ListInput;
        public List<Output>         ListOutput;
        public List<Motor>          ListMotor;

        /// <summary>
        /// Holds the same objects as the three typed lists in creation order: all inputs, then all
        /// outputs, then all motors.
        /// </summary>
        public List<IOBase>         ListIOBase;

        #region classe IOBase
        /// <summary>
        /// By default GetStatus returns true without querying anything, and AggiornaControllo does
        /// nothing.
        /// </summary>
        public class IOBase {
            /// <summary>
            /// CreaControllo sets this to the user control built for this channel, and
            /// AggiornaControllo casts it back to that type.
            /// </summary>
            public Control              control;
            /// <summary>
            /// Each constructor sets this to false; nothing else in this code changes it.
            /// </summary>
            public bool                 IsAttivato;
            public virtual bool GetStatus() { return true; }
            public virtual void AggiornaControllo() { }
        }
        #endregion
        #region classe Input

        public class Input : IOBase {
            public DEcu ecu;
            public UserControlInput controlI;

            public int Number { get; set; }
            public int Tipo { get; set; }
            public int ValDigitale { get; set; }
            public int ValAnalogico { get; set; }
            public int ValFrequenza { get; set; }
            public int ContaImpulsi { get; set; }

            public Input(DEcu _e) { 
                ecu = _e; 
                IsAttivato = false;
            }
            public override void AggiornaControllo() {
                // The refresh happens only when control has the matching type. The cast result is
                // cached in controlI.
                if (control is UserControlInput) {
                    controlI = (UserControlInput)control;
                    controlI.AggiornaControllo();
                }
            }
            /// <summary>
            /// Example: the reply "1;0;3FF;0;A" sets Tipo 1, ValDigitale 0, ValAnalogico 1023,
            /// ValFrequenza 0 and ContaImpulsi 10. Empty entries are removed, so ";;" does not
            /// produce a blank field and later values shift left. With fewer than five fields
            /// nothing changes. A parse error keeps the fields already assigned and leaves the rest
            /// at their old values. The method returns true in every case.
            /// </summary>
            public override bool GetStatus() {
                string r = "";
                // Number is written in decimal, so input 3 sends "DD.SYS=IST3\r".
                r = ecu.InviaRicevi(string.Format("DD.SYS=IST{0}\r", Number), 1);
                r = r.Trim();
                string[] rr = r.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (rr.Length >= 5) {
                    try {
                        Tipo = Convert.ToInt32(rr[0], 16);
                        ValDigitale = Convert.ToInt32(rr[1], 16);
                        ValAnalogico = Convert.ToInt32(rr[2], 16);
                        ValFrequenza = Convert.ToInt32(rr[3], 16);
                        ContaImpulsi = Convert.ToInt32(rr[4], 16);
                    }
                    catch { };
                }
                return true;
            }
            public override string ToString() {
                // The d2 format pads to two digits, so Number 3 gives "Input 03".
                return string.Format("Input {0:d2}", Number);
            }
        }
        #endregion
        #region classe Output

        public class Output : IOBase {
            public DEcu ecu;
            public UserControlOutput controlO;

            public int Number { get; set; }
            public bool IsOverflow;
            public bool IsOverCurrent;
            public bool IsSlow;
            public bool IsPosOk;
            public bool IsNoPulses;
            /// <summary>
            /// Raw flag word from the last status reply. The five Is properties below are decoded
            /// from it.
            /// </summary>
            int Flags;
            public int LastPwm { get; set; }
            public int IMean { get; set; }
            public int SetPoint { get; set; }
            public int SetPointMask { get; set; }

            public Output(DEcu _e) {
                ecu = _e;
                IsAttivato = false;
            }
            public override void AggiornaControllo() {
                if (control is UserControlOutput) {
                    controlO = (UserControlOutput)control;
                    controlO.AggiornaControllo();
                }
            }
            public override bool GetStatus() {
                string r = "";
                r = ecu.InviaRicevi(string.Format("DD.SYS=OST{0}\r", Number), 1);
                r = r.Trim();
                string[] rr = r.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (rr.Length >= 5) {
                    try {
                        Flags = Convert.ToInt32(rr[0], 16);
                        // Each bit maps to one flag. For example, Flags 0x0A sets IsOverCurrent
                        // (0x02) and IsPosOk (0x08), and the rest are false.
                        IsOverflow   = (Flags & 0x01) > 0;
                        IsOverCurrent= (Flags & 0x02) > 0;
                        IsSlow       = (Flags & 0x04) > 0;
                        IsPosOk      = (Flags & 0x08) > 0;
                        IsNoPulses   = (Flags & 0x10) > 0;
                        LastPwm = Convert.ToInt32(rr[1], 16);
                        IMean = Convert.ToInt32(rr[2], 16);
                        SetPoint = Convert.ToInt32(rr[3], 16);
                        SetPointMask = Convert.ToInt32(rr[4], 16);
                    }
                    catch { };
                }
                return true;
            }
            public override string ToString() {
                return string.Format("Output {0:d2}", Number);
            }
        }
        #endregion
        #region classe Motor

        public class Motor : IOBase {
            public DEcu ecu;
            public UserControlMotor controlM;

            public int Number { get; set; }
            public bool IsOverflow { get; set; }
            public bool IsOverCurrent { get; set; }
            public bool IsSlow { get; set; }
            public bool IsPositionOk { get; set; }
            public bool IsNoPulses { get; set; }
            public int LastPwm { get; set; }
            public int IMean { get; set; }
            public int Direction { get; set; }
            public int DirectionMan { get; set; }
            public int DirectionLast1 { get; set; }
            public int DirectionLast2 { get; set; }
            public int SpaceSet { get; set; }
            public int SpaceFeedback { get; set; }
            public int I2T_Integral { get; set; }
            int Flags;
            public int I2T_Limit { get; set; }

            public Motor(DEcu _e) {
                ecu = _e;
                IsAttivato = false;
            }
            public override void AggiornaControllo() {
                if (control is UserControlMotor) {
                    controlM = (UserControlMotor)control;
                    controlM.AggiornaControllo();
                }
            }
            /// <summary>
            /// Uses the same reply handling as Input and Output, but reads eight fields: flags,
            /// PWM, mean current, space set, space feedback, the I2T integral, the I2T limit and a
            /// packed direction byte.
            /// </summary>
            public override bool GetStatus() {
                string r = "";
                r = ecu.InviaRicevi(string.Format("DD.SYS=MST{0}\r", Number), 1);
                r = r.Trim();
                string[] rr = r.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (rr.Length >= 5) {
                    try {
                        Flags = Convert.ToInt32(rr[0], 16);
                        IsOverflow = (Flags & 0x01) > 0;
                        IsOverCurrent = (Flags & 0x02) > 0;
                        IsSlow = (Flags & 0x04) > 0;
                        IsPositionOk = (Flags & 0x08) > 0;
                        IsNoPulses = (Flags & 0x10) > 0;

                        LastPwm = Convert.ToInt32(rr[1], 16);
                        IMean = Convert.ToInt32(rr[2], 16);
                        SpaceSet = Convert.ToInt32(rr[3], 16);
                        SpaceFeedback = Convert.ToInt32(rr[4], 16);
                        I2T_Integral = Convert.ToInt32(rr[5], 16);
                        I2T_Limit = Convert.ToInt32(rr[6], 16);
                        // Four 2-bit values are packed low to high. For example, 0xE4 (binary
                        // 11100100) gives Direction 0, DirectionMan 1, DirectionLast1 2 and
                        // DirectionLast2 3.
                        int direzioni = Convert.ToInt32(rr[7], 16);
                        Direction   = (direzioni&(3<<0))>>0;
                        DirectionMan = (direzioni & (3<<2))>>2;
                        DirectionLast1 = (direzioni & (3 << 4)) >> 4;
                        DirectionLast2 = (direzioni & (3 << 6)) >> 6;
                    }
                    catch { };
                }
                return true;
            }
            public override string ToString() {
                // There are two spaces after "Motor", so motor 5 prints as "Motor  05".
                return string.Format("Motor  {0:d2}", Number);
            }
        }
        #endregion
        /// <summary>
        /// Sends "DD.STAT=9" and reads the reply as output;input;motor counts. For example,
        /// "8;12;2" sets OutputCount 8, InputCount 12 and MotorCount 2. Each field goes through
        /// StrToIntDef with 0 as its second argument. An empty, "ERROR" or "EOF" reply returns
        /// false and leaves the counts unchanged.
        /// </summary>
        private bool LeggiInOutMotFisici() {
            string r = "";
            r = InviaRicevi("DD.STAT=9\r", 1);
            r = r.Trim();
            if ((r != "") && (r != "ERROR") && (r!="EOF")) {
                string[] rArray = r.Split(';');
                OutputCount = StrToIntDef(rArray[0], 0);
                InputCount  = StrToIntDef(rArray[1], 0);
                MotorCount  = StrToIntDef(rArray[2], 0);
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Returns null when the count query fails. In that case the four lists have already been
        /// replaced with empty ones, so they are empty rather than null.
        /// </summary>
        public Control CreaControllo() {
            UserControlDebugIO uc = new UserControlDebugIO();
            uc.ecu = this;


            // Every call replaces the lists, so objects from an earlier call are no longer
            // reachable through this DEcu.
            ListInput = new List<Input>();
            ListOutput = new List<Output>();
            ListMotor = new List<Motor>();
            ListIOBase = new List<IOBase>();

            if (LeggiInOutMotFisici() == false) {
                return null;
            } else {

                for (int i = 0; i < InputCount; i++) {
                    Input inp = new Input(this);
                    // Numbers start at 1 because Number goes straight into the status command and
                    // the display name.
                    inp.Number = i + 1;
                    // The user control receives the object, so control and object refer to each
                    // other.
                    inp.control = new UserControlInput(inp);
                    ListInput.Add(inp);
                    ListIOBase.Add(inp);
                }
                for (int i = 0; i < OutputCount; i++) {
                    Output outp = new Output(this);
                    outp.Number = i + 1;
                    outp.control = new UserControlOutput(outp);
                    ListOutput.Add(outp);
                    ListIOBase.Add(outp);
                }
                for (int i = 0; i < MotorCount; i++) {
                    Motor mot = new Motor(this);
                    mot.Number = i + 1;
                    mot.control = new UserControlMotor(mot);
                    ListMotor.Add(mot);
                    ListIOBase.Add(mot);
                }
                // Runs only after all three lists are filled, because uc reaches them through its
                // ecu reference set above.
                uc.AggiornalVistaControlliAttivi();
                uc.CreeListaSelezioneIO();
                return uc;

            }
        }
    }
    #endregion
}

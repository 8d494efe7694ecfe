using System;

namespace GalveDex
{
    public class Connections
    {
        /// USB to serial driver FDTI vendor ID = 1027 (0x0403) : the device ID is 24577 (6001 Hex)
        /// The VCP drivers support devices based on other Future Technology Devices chips, such as the FT232
        /// and FT2232 devices.

        // find comport connected to PC from Windows USB to serial driver
        // and modify combobox string rapresentation in order to identify them


        #region USBSerialPort

        public class USBSerialPort
        {
            /// <summary>
            /// Returns the PortName of the last WMI serial port whose InstanceName contains name,
            /// or "" when none matches or the query yields nothing.
            /// </summary>
            public static string Cerca(string name)
            {
                System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher(@"root\WMI",
                    "SELECT * FROM MSSerial_PortName");
                string ret = "";
                foreach (System.Management.ManagementObject queryObj in searcher.Get())
                {
                    string PnPDeviceID = queryObj["InstanceName"].ToString();

                    if (PnPDeviceID.Contains(name))
                    {
                        ret = queryObj["PortName"].ToString();
                    }
                }

                return ret;
            }


        } //END  class USBSerialPort{


        #endregion USBSerialPort



        private CalvoVia.UserControl_IsobusAnalyser uc_IsobusAnalyser;
        // oggetto involved into object busnttwork of an Isobus analyser il plugin
        // that possibility permit share the same interface CAN for more instance of LanveTix.IsobusAnalyser class
        private bool IsPCAN = false;
        private System.IO.Ports.SerialPort serialPort1;


        #region Public method
        /// <summary>
        /// Serial ports are sorted, the FTDI converter port gets a label suffix, and any PCAN name
        /// found is appended last, so it is never sorted in with the serial ports.
        /// </summary>
        public string[] PortListGet()
        {
            string[] portList = System.IO.Ports.SerialPort.GetPortNames();
            string portName;
            try
            {
                // sorting list
                Array.Sort(portList);
                // search USB port and change string rappresentation
                // search DigiDevice usb coverter port name
                string usbPort = USBSerialPort.Cerca("FTDIBUS");
                // Any exception from sorting or the WMI query is swallowed, so the plain port list
                // is still returned.
                if (usbPort != "")
                {
                    for (Int32 i = 0; i < portList.Length; i++)
                    {
                        if (portList[i] == usbPort)
                            portList[i] = usbPort + " - DigiDevice USB Converter";
                    }
                }
            }
            catch { }

            // search PCAN


            uc_IsobusAnalyser = new CalvoVia.UserControl_IsobusAnalyser(null, false);	// not use yet
            // This instance is kept in uc_IsobusAnalyser and reused by Start for a PCAN name, so
            // PortListGet must run before Start.
            portName = uc_IsobusAnalyser.GetPcanName();

            if (portName != "")
            {	// add pcan list
                Array.Resize(ref portList, portList.Length + 1);
                portList[portList.Length - 1] = portName;
            }

            return portList;
        }

        /// <summary>
        /// 
        /// </summary>   
        /// <param name="sPort"></param>
        /// <param name="portName"></param>
        /// <returns>True if OK</returns>
        public bool Start(DDevice dDevice1, System.IO.Ports.SerialPort sPort, string portName)
        {
            bool ret = false;
            serialPort1 = sPort;
            IsPCAN = false;

            #region Trim Dash String
            // Strips a label suffix such as " - DigiDevice USB Converter" back to the bare port
            // name; a dash at index 3 or lower is left alone.
            int pos = portName.IndexOf('-');
            if (pos > 3)
                portName = portName.Substring(0, pos - 1).Trim();
            #endregion

            // The PCAN path never opens serialPort1; the unit is reached through the selected
            // ControlFunction instead.
            if (portName.Contains("PCAN"))
            {
                IsPCAN = true;
                CalvoVia.FormAvanzateCan frmAdvanced = new CalvoVia.FormAvanzateCan();
                frmAdvanced.Tag = null;
                frmAdvanced.AlanveTixUserControl(uc_IsobusAnalyser);
                frmAdvanced.Text = "Select ControlFunction";
                frmAdvanced.Show();
                uc_IsobusAnalyser.SetMinimalSelectInterface();  // this way we request ControlFunction select

                // wait user to connect device VT (Tag != null -> DialogResult), if he dont close window
                while (frmAdvanced.Tag == null) System.Windows.Forms.Application.DoEvents();
                frmAdvanced.Visible = false;

                dDevice1.SetControlFunction((CalvoVia.ControlFunction)frmAdvanced.Tag);

                ret = true;
            }
            else
            {

                serialPort1.PortName = portName;

                // open port
                try { serialPort1.Open(); }
                catch (Exception er) { System.Windows.Forms.MessageBox.Show(er.Message); }


                if (serialPort1.IsOpen)
                {
                    dDevice1.SerialPort = serialPort1;
                    dDevice1.Id = 0xff;

                    ret = true;
                }
            } // end not PCAN

            return (ret);

        }


        /// <summary>The one analyser on the PCAN channel, shown by the analyser menu too.</summary>
        public CalvoVia.UserControl_IsobusAnalyser IsobusAnalyser
        {
            get { return uc_IsobusAnalyser; }
        }

        /// <summary>True while the connection goes through the PCAN channel.</summary>
        public bool IsIsobus
        {
            get { return IsPCAN; }
        }

        public void Stop()
        {
            IsPCAN = false;
            if (uc_IsobusAnalyser != null) uc_IsobusAnalyser.Stop();

            if (serialPort1 != null)
            {
                // close port
                if (serialPort1.IsOpen) serialPort1.Close();
            }

        }
        #endregion public method
    } // end class Connections
} // end namespace GalveDex

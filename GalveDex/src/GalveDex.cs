/*
 * Declares the shared enumerations of the GalveDex namespace: terminal states with explicit
 * values, where 2 is skipped, and device kinds numbered from 0 in declaration order.
 */
using System.Windows.Forms;
using System.Resources;
using System.Management;
using System.Drawing.Printing;
using System.Drawing;





namespace GalveDex
{
    /*****************************
     * 
     * 
     *          enumeratori
     * 
     * 
     * **************************/
    public enum StatiTerminal
    {
        IDLE = 0,
        ATTESA_START = 1,
        ATTESA_COMPO = 3,
        DOSA_IN_CORSO = 4,
        ATTESA_STOP = 5,
        DOSA_FINE = 6
    }

    

    public enum DDevices : int { Standard, WBox, Five, Smart, Icon, Hydra, HBlock, WM, BigBlock, Qu485, Hub485, EasyTronic, EasyTronic2018, Next, WBlock, XBlock }
    
}


/*
 * Declares Qu485 as a DDevice whose constructor stores its argument in MaxOut.
 */
namespace GalveDex
{
    public class Qu485 : DDevice
    {
        public int MaxOut;
        
        
        
         
        
        
        public Qu485(int maxO):base()
        {
            MaxOut = maxO;
        }
    }
}

/*
 * Declares Feeder as an Icon with only a parameterless constructor calling the base.
 */
using System.Windows.Forms;
using ZedGraph;

namespace GalveDex
{
     public class Feeder : Icon
    {
        public Feeder():base()
        { }
    }
}

using System.Drawing;

namespace GalveDex
{
    /// <summary>The view of an ECU's output: UserControlInput's grid and label, in its own colour.</summary>
    public class UserControlOutput : UserControlInput
    {
        public UserControlOutput( DEcu.Output _out) : base(_out, Color.LightGreen)
        {
        }
    }
}

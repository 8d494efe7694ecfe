using System.Drawing;

namespace GalveDex
{
    /// <summary>The view of an ECU's motor: UserControlInput's grid and label, in its own colour.</summary>
    public class UserControlMotor : UserControlInput
    {
        public UserControlMotor( DEcu.Motor _mot) : base(_mot, Color.LightSkyBlue)
        {
        }
    }
}

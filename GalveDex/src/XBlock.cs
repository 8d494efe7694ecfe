/*
 * Declares XBlock, a DEcu that adds nothing to its base.
 */
namespace GalveDex
{
    public class XBlock : DEcu
    {
    }
}

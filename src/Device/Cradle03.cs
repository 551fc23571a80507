/*
 * A cradle kind that adds nothing; it polls and answers through BaseCradle.
 */
namespace DockingE2.Device
{
    public class Cradle03 : BaseCradle
    {
        public Cradle03(string CommPort) : base(CommPort)
        {
        }
    }
}

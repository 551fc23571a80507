/*
 * A cradle kind with no code of its own; all behaviour comes from BaseCradle.
 */
namespace DockingE2.Device
{
    public class CradleCX2 : BaseCradle
    {
        public CradleCX2(string CommPort) : base(CommPort)
        {
        }
    }
}

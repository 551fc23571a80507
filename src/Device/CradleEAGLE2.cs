/*
 * A cradle subclass that only passes its port to BaseCradle, which starts polling.
 */
namespace DockingE2.Device
{
    public class CradleEAGLE2 : BaseCradle
    {
        public CradleEAGLE2(string CommPort) : base(CommPort)
        {
        }
    }
}

/*
 * A cradle subclass with no members beyond the constructor passing CommPort upward.
 */
namespace DockingE2.Device
{
    public class CradleGX2012 : BaseCradle
    {
        public CradleGX2012(string CommPort) : base(CommPort)
        {
        }
    }
}

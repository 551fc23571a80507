/*
 * A cradle kind with nothing added; BaseCradle's polling thread starts on construction.
 */
namespace DockingE2.Device
{
    public class CradleGX2009 : BaseCradle
    {
        public CradleGX2009(string CommPort) : base(CommPort)
        {
        }
    }
}

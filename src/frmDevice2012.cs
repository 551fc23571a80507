using DockingE2.Device;

namespace DockingE2
{
    /// <summary>
    /// The window of a docked GX-2012 or Gas Tracer.
    /// </summary>
    public class frmDevice2012 : frmDevice
    {
        public frmDevice2012(BaseDevice Device) : base(Device)
        {
        }
    }
}

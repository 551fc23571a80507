using System.IO;
using System.Xml.Serialization;

namespace DockingE2.General
{
    /// <summary>
    /// The settings file: what is done by itself with a docked instrument.
    /// </summary>
    public class ClsSetting
    {
        public bool AutoBump;
        public bool AutoCalibration;
        public bool AutoBumpAllGas;
        public bool AutoCalAllGas;

        public static ClsSetting Load(string Path)
        {
            using (StreamReader Reader = new StreamReader(Path))
                return (ClsSetting) new XmlSerializer(typeof (ClsSetting)).Deserialize(Reader);
        }
    }
}

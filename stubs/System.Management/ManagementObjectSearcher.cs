// Stand-in for Windows' WMI (System.Management), which this machine does not have. It answers only
// what the program asks: for Win32_USBControllerDevice, one object per file in the folder named by
// the environment variable WMI_USB_DEVICES, whose "Dependent" reference names the USB device
// instance id written in that file (e.g. USB\VID_23B1&PID_0003\CR0001). It holds no native resources,
// so Dispose has nothing to release.
using System;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string m_Query;

        public ManagementObjectSearcher(string Scope, string Query)
        {
            this.m_Query = Query;
        }

        public ManagementObjectCollection Get()
        {
            List<ManagementObject> Objects = new List<ManagementObject>();
            string Folder = Environment.GetEnvironmentVariable("WMI_USB_DEVICES");
            if (this.m_Query.Contains("Win32_USBControllerDevice") && Folder != null && Directory.Exists(Folder))
            {
                foreach (string File in Directory.GetFiles(Folder))
                {
                    string Dependent = "\\\\" + Environment.MachineName + "\\root\\cimv2:Win32_PnPEntity.DeviceID=\"" + System.IO.File.ReadAllText(File).Trim() + "\"";
                    Objects.Add(new ManagementObject(Dependent));
                }
            }
            return new ManagementObjectCollection(Objects);
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObject : IDisposable
    {
        private readonly string m_Dependent;

        internal ManagementObject(string Dependent)
        {
            this.m_Dependent = Dependent;
        }

        public object this[string PropertyName]
        {
            get { return PropertyName == "Dependent" ? this.m_Dependent : null; }
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : IDisposable
    {
        private readonly List<ManagementObject> m_Objects;

        internal ManagementObjectCollection(List<ManagementObject> Objects)
        {
            this.m_Objects = Objects;
        }

        public ManagementObjectEnumerator GetEnumerator()
        {
            return new ManagementObjectEnumerator(this.m_Objects.GetEnumerator());
        }

        public void Dispose()
        {
        }

        public class ManagementObjectEnumerator : IDisposable
        {
            private List<ManagementObject>.Enumerator m_Enumerator;

            internal ManagementObjectEnumerator(List<ManagementObject>.Enumerator Enumerator)
            {
                this.m_Enumerator = Enumerator;
            }

            public ManagementObject Current
            {
                get { return this.m_Enumerator.Current; }
            }

            public bool MoveNext()
            {
                return this.m_Enumerator.MoveNext();
            }

            public void Dispose()
            {
                this.m_Enumerator.Dispose();
            }
        }
    }
}

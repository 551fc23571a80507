// Stand-in for a USB cradle with an instrument docked in it, which this machine does not have.
// Plugging in opens a pseudo-terminal as the cradle's serial port, writes its path as PortName to
// HKLM\SYSTEM\CurrentControlSet\Enum\<instance id>\Device Parameters and the instance id to a file in
// the folder WMI_USB_DEVICES, where the System.Management stand-in finds it. It answers the
// instrument protocol (ID, BUMP, CAL; lines ended by CR) for the model, serial number and sensors
// given, and reads "eject", "dock" and "quit" (unplug) from standard input; end of input unplugs too.
// Usage: CradleSim.exe <instance id> <model> <serial no> [<gas>[=<response>] ...]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Microsoft.Win32;

namespace CradleSim
{
    internal static class Program
    {
        private const int O_RDWR = 2;
        private const int O_NOCTTY = 0x100;
        private static readonly Dictionary<string, double> s_Sensors = new Dictionary<string, double>();
        private static string s_Model;
        private static string s_SerialNo;
        private static bool s_Docked = true;

        [DllImport("libc")] private static extern int posix_openpt(int Flags);
        [DllImport("libc")] private static extern int grantpt(int Fd);
        [DllImport("libc")] private static extern int unlockpt(int Fd);
        [DllImport("libc")] private static extern IntPtr ptsname(int Fd);
        [DllImport("libc")] private static extern IntPtr read(int Fd, byte[] Buffer, IntPtr Count);
        [DllImport("libc")] private static extern IntPtr write(int Fd, byte[] Buffer, IntPtr Count);

        private static int Main(string[] Args)
        {
            if (Args.Length < 3)
            {
                Console.Error.WriteLine("usage: CradleSim.exe <instance id> <model> <serial no> [<gas>[=<response>] ...]");
                return 2;
            }
            string instanceId = Args[0];
            s_Model = Args[1];
            s_SerialNo = Args[2];
            for (int index = 3; index < Args.Length; index++)
            {
                string[] sensor = Args[index].Split('=');
                s_Sensors[sensor[0]] = sensor.Length > 1 ? double.Parse(sensor[1], CultureInfo.InvariantCulture) : 1.0;
            }
            int master = posix_openpt(O_RDWR | O_NOCTTY);
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
                throw new IOException("no pseudo-terminal");
            string port = Marshal.PtrToStringAnsi(ptsname(master));

            string deviceKey = "SYSTEM\\CurrentControlSet\\Enum\\" + instanceId;
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(deviceKey + "\\Device Parameters"))
            {
                key.SetValue("PortName", port);
                key.Flush();
            }
            string folder = Environment.GetEnvironmentVariable("WMI_USB_DEVICES");
            Directory.CreateDirectory(folder);
            string usbFile = Path.Combine(folder, instanceId.Replace('\\', '_'));
            File.WriteAllText(usbFile, instanceId);
            Console.WriteLine("plugged " + instanceId + " at " + port);

            Thread answering = new Thread(() => Program.Answer(master));
            answering.IsBackground = true;
            answering.Start();
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.Trim() == "eject" || line.Trim() == "dock")
                    s_Docked = line.Trim() == "dock";
                Console.WriteLine(s_Docked ? "docked" : "ejected");
            }
            File.Delete(usbFile);
            Registry.LocalMachine.DeleteSubKeyTree(deviceKey);
            Console.WriteLine("unplugged " + instanceId);
            return 0;
        }

        /// <summary>Reads command lines from the port and writes one answer line to each.</summary>
        private static void Answer(int Master)
        {
            byte[] buffer = new byte[256];
            StringBuilder command = new StringBuilder();
            while (true)
            {
                int count = read(Master, buffer, (IntPtr) buffer.Length).ToInt32();
                if (count <= 0)
                {
                    Thread.Sleep(100);
                    continue;
                }
                for (int index = 0; index < count; index++)
                {
                    char character = (char) buffer[index];
                    if (character != '\r' && character != '\n')
                    {
                        command.Append(character);
                        continue;
                    }
                    string answer = command.Length > 0 ? Program.Reply(command.ToString()) : null;
                    command.Length = 0;
                    if (answer == null)
                        continue;
                    byte[] bytes = Encoding.ASCII.GetBytes(answer + "\r");
                    write(Master, bytes, (IntPtr) bytes.Length);
                }
            }
        }

        /// <summary>
        /// The instrument's answer: a sensor reads the applied value times its response, 0 when its
        /// gas is not applied; CAL is NG when a sensor to calibrate has response 0, else it sets the
        /// responses of the calibrated sensors to 1. An empty cradle answers ID alone.
        /// </summary>
        private static string Reply(string Command)
        {
            string[] items = Command.Split(',');
            if (items[0] == "ID")
                return s_Docked ? "ID," + s_Model + "," + s_SerialNo : "ID,NONE";
            if (!s_Docked)
                return null;
            Dictionary<string, double> applied = new Dictionary<string, double>();
            for (int index = 1; index < items.Length; index++)
            {
                string[] gas = items[index].Split('=');
                applied[gas[0]] = double.Parse(gas[1], CultureInfo.InvariantCulture);
            }
            if (items[0] == "BUMP")
            {
                StringBuilder answer = new StringBuilder("BUMP");
                foreach (KeyValuePair<string, double> sensor in s_Sensors)
                {
                    double value;
                    double reading = applied.TryGetValue(sensor.Key, out value) ? value * sensor.Value : 0.0;
                    answer.Append("," + sensor.Key + "=" + reading.ToString(CultureInfo.InvariantCulture));
                }
                return answer.ToString();
            }
            if (items[0] != "CAL")
                return null;
            List<string> calibrated = new List<string>();
            foreach (string gas in applied.Keys)
            {
                if (s_Sensors.ContainsKey(gas))
                {
                    if (s_Sensors[gas] == 0.0)
                        return "CAL,NG";
                    calibrated.Add(gas);
                }
            }
            foreach (string gas in calibrated)
                s_Sensors[gas] = 1.0;
            return "CAL,OK";
        }
    }
}

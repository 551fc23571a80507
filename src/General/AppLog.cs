using System;
using System.IO;

namespace DockingE2.General
{
    /// <summary>
    /// The application log file. DEBUG lines are written only while LogMode is DEBUG.
    /// </summary>
    public class AppLog
    {
        public enum EnumLogMode { RELEASE, DEBUG }

        public EnumLogMode LogMode = EnumLogMode.RELEASE;
        private readonly string m_Path;

        public AppLog(string Path)
        {
            this.m_Path = Path;
        }

        public void WriteLine(EnumLogMode Mode, string Text)
        {
            if (Mode == EnumLogMode.DEBUG && this.LogMode != EnumLogMode.DEBUG)
                return;
            lock (this)
                File.AppendAllText(this.m_Path, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss ") + Text + Environment.NewLine);
        }
    }
}

using System.Collections.Generic;
using System.IO;

namespace DockingE2.General
{
    /// <summary>
    /// The texts of the message file, one "MessageNNN=text" line each.
    /// </summary>
    public class ClsAppMessage
    {
        private readonly Dictionary<string, string> m_Messages = new Dictionary<string, string>();

        public ClsAppMessage(string Path)
        {
            foreach (string Line in File.ReadAllLines(Path))
            {
                int Index = Line.IndexOf('=');
                if (Index > 0)
                    this.m_Messages[Line.Substring(0, Index)] = Line.Substring(Index + 1);
            }
        }

        /// <summary>The text of Key, or Key itself when the file has none.</summary>
        public string GetMessage(string Key)
        {
            string Message;
            return this.m_Messages.TryGetValue(Key, out Message) ? Message : Key;
        }
    }
}

namespace DockingE2.General
{
    public class ClsStringHandler
    {
        /// <summary>Puts Param1..Param3 in the places of %1..%3 of Message.</summary>
        public string FormatMessage(string Message, string Param1, string Param2, string Param3)
        {
            return Message.Replace("%1", Param1).Replace("%2", Param2).Replace("%3", Param3);
        }
    }
}

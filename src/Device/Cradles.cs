using System.Collections;

namespace DockingE2.Device
{
    /// <summary>
    /// The cradles plugged in. Enumerating walks a copy, so other threads may add and remove meanwhile.
    /// </summary>
    public class Cradles : IEnumerable
    {
        private readonly ArrayList m_List = new ArrayList();

        public int Count
        {
            get { lock (this.m_List) return this.m_List.Count; }
        }

        public BaseCradle this[int Index]
        {
            get { lock (this.m_List) return (BaseCradle) this.m_List[Index]; }
        }

        public IEnumerator GetEnumerator()
        {
            lock (this.m_List)
                return new ArrayList(this.m_List).GetEnumerator();
        }

        /// <summary>The cradle at serial port Port, or null.</summary>
        public BaseCradle GetCradleByPort(string Port)
        {
            foreach (BaseCradle Cradle in this)
            {
                if (Cradle.CommPort == Port)
                    return Cradle;
            }
            return null;
        }

        public void Add(BaseCradle Cradle)
        {
            lock (this.m_List)
                this.m_List.Add(Cradle);
        }

        public void RemoveByPort(string Port)
        {
            lock (this.m_List)
                this.m_List.Remove(this.GetCradleByPort(Port));
        }
    }
}

// Stands in for System.Management (WMI) under Mono, where WMI does not exist: a machine without WMI.
// Event watchers start and stop but never raise EventArrived; object searches return an empty
// collection; binding to a single WMI object (Get, reading a property, invoking a method) fails with
// ManagementException, as WMI does for an object it cannot find.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace System.Management
{
    public class ManagementException : SystemException
    {
        public ManagementException(string message)
            : base(message)
        {
        }
    }

    public abstract class ManagementQuery
    {
        protected ManagementQuery(string queryString)
        {
            QueryString = queryString;
        }

        public virtual string QueryString { get; set; }

        public virtual string QueryLanguage => "WQL";
    }

    public class ObjectQuery : ManagementQuery
    {
        public ObjectQuery(string query)
            : base(query)
        {
        }
    }

    public class EventQuery : ManagementQuery
    {
        public EventQuery(string query)
            : base(query)
        {
        }
    }

    public class WqlEventQuery : EventQuery
    {
        public WqlEventQuery(string queryOrEventClassName)
            : base(queryOrEventClassName)
        {
        }
    }

    public class ManagementBaseObject : Component
    {
        private protected readonly string _path;

        internal ManagementBaseObject(string path)
        {
            _path = path;
        }

        /// <summary>The value of the named WMI property; there is no WMI object behind this one to read it from.</summary>
        public object this[string propertyName] => GetPropertyValue(propertyName);

        public object GetPropertyValue(string propertyName)
        {
            if (propertyName == null) throw new ArgumentNullException(nameof(propertyName));
            throw new ManagementException($"Not found: WMI is not available on this system ({_path}, property {propertyName}).");
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        public ManagementObject(string path)
            : base(path)
        {
        }

        /// <summary>Binds to the WMI object named by the path; fails, as no WMI object can be found here.</summary>
        public void Get()
        {
            throw new ManagementException($"Not found: WMI is not available on this system ({_path}).");
        }

        public object InvokeMethod(string methodName, object[] args)
        {
            throw new ManagementException($"Not found: WMI is not available on this system ({_path}, method {methodName}).");
        }
    }

    public class ManagementObjectCollection : ICollection, IEnumerable, IDisposable
    {
        private readonly List<ManagementBaseObject> _objects;

        internal ManagementObjectCollection(IEnumerable<ManagementBaseObject> objects)
        {
            _objects = new List<ManagementBaseObject>(objects);
        }

        public int Count => _objects.Count;

        public bool IsSynchronized => false;

        public object SyncRoot => this;

        public void CopyTo(Array array, int index) => ((ICollection)_objects).CopyTo(array, index);

        public ManagementObjectEnumerator GetEnumerator() => new ManagementObjectEnumerator(_objects);

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
        }

        public class ManagementObjectEnumerator : IEnumerator, IDisposable
        {
            private readonly List<ManagementBaseObject> _objects;
            private int _index = -1;

            internal ManagementObjectEnumerator(List<ManagementBaseObject> objects)
            {
                _objects = objects;
            }

            public ManagementBaseObject Current => _objects[_index];

            object IEnumerator.Current => Current;

            public bool MoveNext() => ++_index < _objects.Count;

            public void Reset() => _index = -1;

            public void Dispose()
            {
            }
        }
    }

    public class ManagementObjectSearcher : Component
    {
        public ManagementObjectSearcher(string queryString)
        {
            Query = new ObjectQuery(queryString);
        }

        public ObjectQuery Query { get; set; }

        /// <summary>Runs the query; with no WMI there is no instance of any class to find.</summary>
        public ManagementObjectCollection Get() => new ManagementObjectCollection(new ManagementBaseObject[0]);
    }

    public class EventArrivedEventArgs : EventArgs
    {
        internal EventArrivedEventArgs(ManagementBaseObject newEvent)
        {
            NewEvent = newEvent;
        }

        public ManagementBaseObject NewEvent { get; }
    }

    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    public class ManagementEventWatcher : Component
    {
        public ManagementEventWatcher(EventQuery query)
        {
            Query = query;
        }

        public EventQuery Query { get; set; }

        /// <summary>Raised for each event the query matches; with no WMI none arrive.</summary>
        public event EventArrivedEventHandler EventArrived;

        public void Start()
        {
        }

        public void Stop()
        {
        }
    }
}

/*
 * Named list of diagnostic grid groups that also serves as its own enumerator. A foreach over it
 * walks Groups by moving one index field up from -1, so it reads whatever the collection holds at
 * that moment.
 */
using System.Collections;
using System.Collections.ObjectModel;
using DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport.DataTypeDefinitions;

namespace DorsaTra.Shared.ModulesCommunication.Models.BlakBoxReport
{
    public class MotorMemoryDiagnosticGridDataCollection<T> : DorsaTra.Common.Models.ModelBindableBase, IEnumerator, IEnumerable where T : IMotorMemoryDiagnosticDataType
    {
        /// <summary>
        /// Cursor of this instance. GetEnumerator hands out a new instance over the same Groups,
        /// so each foreach has its own cursor.
        /// </summary>
        private int index = -1;



        public MotorMemoryDiagnosticGridDataCollection()
        {
            Groups = new ObservableCollection<MotorMemoryDiagnosticGridDataGroup<T>>();
        }



        public string CollectionName { get; set; }


        public ObservableCollection<MotorMemoryDiagnosticGridDataGroup<T>> Groups { get; set; }



        public IEnumerator GetEnumerator()
        {
            return (new MotorMemoryDiagnosticGridDataCollection<T> { CollectionName = CollectionName, Groups = Groups });
        }

        public bool MoveNext()
        {
            index++;
            return (index < Groups.Count);
        }

        public void Reset()
        {
            index = -1;
        }

        public object Current
        {
            get
            {
                // Reading Current before the first MoveNext (index -1) or after the end throws
                // ArgumentOutOfRangeException from the collection indexer.
                return (Groups[index]);
            }
        }
    }
}

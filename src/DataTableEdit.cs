/*
 * Holds a header string, a DataTable and a text value for data binding, and raises PropertyChanged
 * on request. OnPropertyValueChanged first commits pending row edits in the table with
 * AcceptChanges and then notifies listeners, so DatabaseTables must be set before it is called.
 */
using System.ComponentModel;
using System.Data;

namespace ToolboxConfiguration
{
    public class DataTableEdit : INotifyPropertyChanged
    {
        private string iDataTableHeaderText;
        public string DataTableHeaderText
        {
            get { return iDataTableHeaderText; }
            set { iDataTableHeaderText = value; }
        }
        public DataTable DatabaseTables { get; set; }
        public string datatext { get; set; }

        public void OnPropertyValueChanged(string propertyName)
        {
            DatabaseTables.AcceptChanges();
            OnPropertyChanged(propertyName);
        }       
        protected virtual void OnPropertyChanged(string info)
        {
            // The event is raised only when a handler is attached, which avoids invoking a null
            // delegate.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));  // This will fire PropertyChanged.
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}

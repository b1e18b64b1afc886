using System.ComponentModel;

namespace performance.Models
{
    /// <summary>
    /// Base of list rows whose setters tell the list to refresh.
    /// </summary>
    public class BaseItemList : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

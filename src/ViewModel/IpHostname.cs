/*
 * Holds one IP address and hostname pair with a selection flag; each setter stores its value and
 * raises a change notification under the property's name, so a bound view updates.
 */
using IXVEVO.SCCM.Asset.ViewModel;

namespace IXVEVO.SCCM.DeviceGroup.ViewModel
{

    public class IpHostname : ViewModelBase
    {
        private bool isSelected;
        /// <summary>
        /// slected flag
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // The notification is raised on every assignment, even when the value is
                // unchanged.
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        private string ipAddress;
        /// <summary>
        /// IP Address
        /// </summary>
        public string IPAddress
        {
            get { return ipAddress; }
            set
            {
                ipAddress = value;
                OnPropertyChanged("IPAddress");
            }
        }

        
        private string hostname;
        /// <summary>
        /// Hostname
        /// </summary>
        public string Hostname
        {
            get { return hostname; }
            set
            {
                hostname = value;
                OnPropertyChanged("Hostname");
            }
        }

        /// <summary>
        /// Assigning through the properties raises the IPAddress and Hostname notifications during
        /// construction; IsSelected starts false.
        /// </summary>
        public IpHostname(string ip, string host)
        {
            IPAddress = ip;
            Hostname = host;
        }

    }
}

/*
 * Builds the list of devices to add by hand, each entered as an IPv4 address or a host name and
 * completed by DNS. AddToList raises the busy flag and runs the lookup on a pool thread. The list
 * is changed only through the dispatcher captured at construction, so the constructor must run on
 * the UI thread. Items are subscribed as they are added, so a selection change on any item
 * re-raises IsAllSelected and IsDeleteButtonEnalbed. WPF validation errors are collected to gate
 * the Add button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using IXVEVO.SCCM.Asset.ViewModel;

using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Net;

namespace IXVEVO.SCCM.DeviceGroup.ViewModel
{
	#region ManualDiscovery

	public class ManualDiscoveryVM : DiscoveryViewVM
	{
		private string ipHostname;
		private bool AllselectButtonManualChange = false;

        public ObservableCollection<IpHostname> IpHostList
        {
            get
            {
                return _IpHostList;
            }

            set
            {
                _IpHostList = value;
                OnPropertyChanged("IpHostList");
            }
        }

        public string IPHostName
        {
            get
            {
                return ipHostname;
            }
            set
            {
                ipHostname = value;               
                OnPropertyChanged("IPHostName");
                // The Add button depends on this text, so its state is re-raised with it.
                OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsEnableAddButton));
            }
        }

		public bool IsAllSelected
		{
			get
			{
				// An empty list shows as not all selected.
				if (_IpHostList.Count == 0)
					return false;

				foreach (IpHostname l in _IpHostList)
				{
					if (l.IsSelected == false)
						return false;
				}

				return true;
			}
			set
			{
				if (AllselectButtonManualChange == false)
				{
					// Setting each item's IsSelected raises that item's PropertyChanged, which
					// OnDeviceItem_PropertyChanged turns into fresh notifications for this
					// property and the delete button.
					foreach (IpHostname l in _IpHostList)
					{
						l.IsSelected = value;
					}
				}

				OnPropertyChanged("IsAllSelected");
			}
		}

		public bool IsDeleteButtonEnalbed
		{
			get
			{
				if (_IpHostList.Count == 0)
				{
					return false;
				}

				if (GetSelectedItemsCount() == 0)
				{
					return false;
				}

				return true;
			}
		}
        private ObservableCollection<IpHostname> _IpHostList = new ObservableCollection<IpHostname>();

        private ObservableCollection<ValidationError> _ValidationErrors = new ObservableCollection<ValidationError>();
        public ObservableCollection<ValidationError> ValidationErrors
        {
            get { return this._ValidationErrors; }
        }

        public bool IsEnableAddButton
        {
            get
            {
                return ValidationErrors.Count == 0 && !string.IsNullOrEmpty(IPHostName);
            }
        }

        public int DeviceCount
        {
            get
            {
                return this.IpHostList.Count;
            }
        }

		readonly Dispatcher _Dispatcher;

        public ManualDiscoveryVM(string vmName, AddDeviceDialogVM parent)
        {
            ViewLabel = vmName;
			ParentVM = parent;
			_Dispatcher = Dispatcher.CurrentDispatcher;

            _IpHostList.CollectionChanged += this.On_DeviceList_Changed;
            _ValidationErrors.CollectionChanged += this.On_ErrorList_Changed;
        }

        /// <summary>
        /// Subscribes on Add and unsubscribes on Remove, so removed items no longer reach this view
        /// model.
        /// </summary>
        private void On_DeviceList_Changed(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (IpHostname m in e.NewItems)
                    m.PropertyChanged += this.OnDeviceItem_PropertyChanged;
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (IpHostname m in e.OldItems)
                    m.PropertyChanged -= this.OnDeviceItem_PropertyChanged;
            }
        }

		private void OnDeviceItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsAllSelected));
			OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsDeleteButtonEnalbed));
		}

        private void On_ErrorList_Changed(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsEnableAddButton));
        }

		/// <summary>
		/// Meant for the WPF Validation.Error event; each change to the collection re-raises
		/// IsEnableAddButton through On_ErrorList_Changed.
		/// </summary>
		public void OnValidationError(object sender, ValidationErrorEventArgs e)
		{
            if (e.Action == ValidationErrorEventAction.Added)
                ValidationErrors.Add(e.Error);
            else
                ValidationErrors.Remove(e.Error);
		}


		public int GetSelectedItemsCount()
		{
			return _IpHostList.Where(l => l.IsSelected == true).Count();
		}
        
		public bool ValidateIPv4(string ipString)
		{
			if (string.IsNullOrWhiteSpace(ipString))
			{
				return false;
			}

			string[] splitValues = ipString.Split('.');
			if (splitValues.Length != 4)
			{
				return false;
			}
			foreach (string s in splitValues)
			{
				if (s.Trim() != s)
				{
					return false;
				}
			}

			byte tempForParsing;
			return splitValues.All(r => byte.TryParse(r, out tempForParsing));
		}

		#region Manual Scan Task
		/// <summary>
		/// Returns 0 when an entry was added, 1 when a host name could not be resolved, and 2 when
		/// the entry matches an existing IP address or host name.
		/// </summary>
		public async Task<int> AddToList()
		{
			IsAyncOperationRunning = true;
			int ret = await this.AddToListAsync();
			IsAyncOperationRunning = false;
			return ret;
		}

		private Task<int> AddToListAsync()
		{
			return Task<int>.Factory.StartNew(() =>
			{
				int ret = 0;

				string strIpHostName = IPHostName.TrimEnd();
				strIpHostName = strIpHostName.TrimStart();

                bool isIpAddress = false;

                // The typed text is checked against both columns before any lookup, so a repeat
                // returns 2 without a DNS query.
                if (_IpHostList.Where(l =>
					(string.IsNullOrEmpty(strIpHostName) == false && l.IPAddress == strIpHostName)
					|| (string.IsNullOrEmpty(strIpHostName) == false && l.Hostname == strIpHostName)
				).Count() > 0)
				{
					ret = 2;
					return ret;
				}

				if (ValidateIPv4(strIpHostName))
				{
					isIpAddress = true;
				}

				if (isIpAddress)
				{
					string strIpHostResult;

					// Reverse lookup: a failure only leaves the host name empty, and the address
					// is still added.
					try
					{
						strIpHostResult = Dns.GetHostEntry(IPAddress.Parse(strIpHostName)).HostName;
					}
					catch
					{
						strIpHostResult = "";
					}


					if (AddToIpHostList(strIpHostName, strIpHostResult) == true)
					{
						ret = 0;
					}
					else
					{
						ret = 2;
					}
				}
				else
				{
                    string strIpAddressResult;

                    try
					{
						// Forward lookup: the first IPv4 address is kept, and the typed name is
						// replaced by the name DNS returns.
						IPHostEntry ipHostEntry = Dns.GetHostEntry(strIpHostName);

						IPAddress ipv4Address = null;
						foreach (var ipAddress in ipHostEntry.AddressList)
						{
							if (ipAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
							{
								ipv4Address = ipAddress;
								break;
							}
						}

						strIpHostName = ipHostEntry.HostName;
                        // If no IPv4 address was found, ipv4Address is still null, this call
                        // throws, and the catch returns 1.
                        strIpAddressResult = ipv4Address.ToString();


						if (AddToIpHostList(strIpAddressResult, strIpHostName) == true)
						{
							ret = 0;
						}
						else
						{
							ret = 2;
						}
					}
					catch
					{
                        strIpAddressResult = "";
                        ret = 1;
					}
				}


				// Only a successful add raises these notifications, and they go through the
				// dispatcher because this code runs on a pool thread.
				if (ret == 0)
				{
                    _Dispatcher.Invoke(() =>
                    {
						ParentVM.SaveButtonChange();

                        OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsAllSelected));
                        OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsDeleteButtonEnalbed));
                        OnPropertyChanged(MemberInfoGetting.GetMemberName(() => DeviceCount));
                    });
					
				}

				return ret;
			});
		}


		private bool AddToIpHostList(string ipString, string strIpHostName)
		{
			// An empty value is skipped in the match, so two entries with empty host names do not
			// collide on that column.
			if (_IpHostList.Where(l =>
				(string.IsNullOrEmpty(ipString) == false && l.IPAddress == ipString)
				|| (string.IsNullOrEmpty(strIpHostName) == false && l.Hostname == strIpHostName)).Count() < 1)
			{
				// The collection is bound to the view, so it is changed on the UI thread; Invoke
				// waits until the item is added.
				_Dispatcher.Invoke(() =>
				{
					_IpHostList.Add(new IpHostname(ipString, strIpHostName));
				});

				return true;
			}

			return false;
		}

		public bool RemoveDevieInList()
		{
			// ToList takes a copy, so removing from the collection does not disturb the
			// enumeration.
			foreach (IpHostname l in _IpHostList.Where(l => l.IsSelected == true).ToList())
			{
				_IpHostList.Remove(l);
			}


			// Runs on the caller's thread, unlike AddToList, and always returns true.
			ParentVM.SaveButtonChange();

			OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsAllSelected));
			OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsDeleteButtonEnalbed));
			OnPropertyChanged(MemberInfoGetting.GetMemberName(() => DeviceCount));


			return true;
		}
		#endregion

	}
	#endregion

}

/*
 * Backs the device-group window. It owns a Devices list page, a Groups tree page, a group list
 * model, and a busy flag that the pages share through their ParentVM. StringLoadCommand marks the
 * window busy while InitializeString is awaited, then clears the flag.
 */
using IXVEVO.SCCM.Asset.ViewModel;
using IXVEVO.SCCM.SELBELIAInterface;
using IXVEVO.SCCM.SELBELIAInterface.Resources;
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;

namespace IXVEVO.SCCM.DeviceGroup.ViewModel
{
    public class DeviceGroupWindowVM : ViewModelBase
    {
        private bool _IsAyncOperationRunning = false;
        private readonly Dispatcher _Dispatcher;
        protected GroupListVM groupListVM;
        private bool isClosedWindow;

        public DeviceGroupWindowVM()
        {
            // Taken from the constructing thread. The busy-flag setter later writes its field
            // through this dispatcher.
            _Dispatcher = Dispatcher.CurrentDispatcher;
            MainViewModelList = new ObservableCollection<MainViewVM>();

            // The busy flag is set before the await and cleared after it, so bindings to
            // IsAyncOperationRunning cover the whole load.
            StringLoadCommand = new DelegateCommand(async (o) =>
            {
                IsAyncOperationRunning = true;
                await InitializeString();
                IsAyncOperationRunning = false;
            });
            // Each page receives this window as ParentVM and a ViewModelType tag that its vmType
            // property exposes.
            MainViewModelList.Add(new DeviceListVM("Devices", this, ViewModelType.DEVICE_LIST));
            MainViewModelList.Add(new GroupTreeWithSelectVM("Groups", this, ViewModelType.GROUP_TREE));
            groupListVM = new GroupListVM();
        }

        public bool IsAyncOperationRunning
        {
            get { return _IsAyncOperationRunning; }
            set
            {
                // Synchronous Invoke sets the field on the dispatcher thread, then the change is
                // raised on the caller's thread.
                _Dispatcher.Invoke(() => _IsAyncOperationRunning = value);
                OnPropertyChanged("IsAyncOperationRunning");
            }
        }

        public ICommand StringLoadCommand { get; private set; }
        public ObservableCollection<MainViewVM> MainViewModelList { get; private set; }
        public GroupListVM GroupListVM
        {
            get { return this.groupListVM; }
            set { this.groupListVM = value; }
        }
        public bool IsClosedWindow
        {
            get
            {
                return isClosedWindow;
            }

            set
            {
                isClosedWindow = value;
            }
        }
        public async Task InitializeString()
        {
            await Task.Factory.StartNew(() => 
            {

            });
        }
        public MUIManager mui = MUIManager.Instance;
    }


    /// <summary>
    /// Base for the window's pages. It holds the label, the type tag and the enable state, and
    /// forwards the busy and closed-window state to the parent window.
    /// </summary>
    public class MainViewVM : ViewModelBase
    {
        private string _ViewName;
        protected ViewModelType _vmType;
        private DeviceGroupWindowVM _ParentVM;
        public MainViewVM() { }

        public string ViewLabel
        {
            get { return _ViewName; }
            set { _ViewName = value; OnPropertyChanged("ViewLabel"); }
        }
        //One time read.
        public ViewModelType vmType
        {
            // Get-only. Subclasses set the protected _vmType field.
            get { return _vmType; }
        }
        public DeviceGroupWindowVM ParentVM
        {
            get { return _ParentVM; }
            set { this._ParentVM = value; }
        }

        private bool isEnable = true;
        public bool IsEnable
        {
            get
            {
                return isEnable;
            }

            set
            {
                isEnable = value;
                OnPropertyChanged("IsEnable");
            }
        }

        protected string errorMsg = "";
        /// <summary>
        /// Read-and-clear: subclasses write errorMsg, and each read returns it once.
        /// </summary>
        public string GetLastError()
        {
            string tmp = errorMsg;
            errorMsg = "";
            return tmp;
        }

        public bool IsAyncOperationRunning
        {
            get
            {
                return ParentVM.IsAyncOperationRunning;
            }

            set
            {
                ParentVM.IsAyncOperationRunning = value;
            }
        }
        /// <summary>
        /// Throws if ParentVM has not been set, like IsAyncOperationRunning.
        /// </summary>
        public bool IsClosedParentWindow
        {
            get
            {
                return ParentVM.IsClosedWindow;
            }
        }
    }


    
}

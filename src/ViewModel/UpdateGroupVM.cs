/*
 * Holds the name entered for a group and the group chosen in the list, and decides when the Add
 * button may be used. IsAddButtonEnalbed is computed on every read. The GroupName and
 * SelectedGroup setters and every change to ValidationErrors raise its notification so the view
 * re-reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using IXVEVO.SCCM.Asset.ViewModel;

using System.Collections.ObjectModel;
using System.Collections.Specialized;


namespace IXVEVO.SCCM.DeviceGroup.ViewModel
{
    public class UpdateGroupVM : ViewModelBase
    {

        private GroupListVM _groupList;
        private GroupVM _selectGroup;

        /// <summary>
        /// No change notification is raised for this property.
        /// </summary>
        public GroupListVM GroupListVM
        {
            get { return _groupList; }
            set { _groupList = value; }
        }

        private string _GroupName = "";
        public string GroupName
        {
            get
            {
                return _GroupName;
            }
            set
            {
                _GroupName = value;
                OnPropertyChanged("GroupName");
                OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsAddButtonEnalbed));
            }
        }

        public GroupVM SelectedGroup
        {
            get
            {
                return _selectGroup;
            }
            set
            {
                _selectGroup = value;
                OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsAddButtonEnalbed));
            }
        }

        /// <summary>
        /// Example: the name "Floor 2" with no validation errors, but a selected group whose ID is
        /// empty, still gives false; all four tests must pass.
        /// </summary>
        public bool IsAddButtonEnalbed
        {
            get
            {
                return !string.IsNullOrEmpty(GroupName) && ValidationErrors.Count() == 0 && _selectGroup != null 
                    && !string.IsNullOrEmpty(_selectGroup.ID);
            }
        }


        private ObservableCollection<ValidationError> _ValidationErrors = new ObservableCollection<ValidationError>();

        public UpdateGroupVM()
        {
            _ValidationErrors.CollectionChanged += this.On_ErrorList_Changed;
        }

        private void On_ErrorList_Changed(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(MemberInfoGetting.GetMemberName(() => IsAddButtonEnalbed));
        }

        public ObservableCollection<ValidationError> ValidationErrors
        {
            get { return this._ValidationErrors; }
        }

        /// <summary>
        /// Meant for the WPF Validation.Error event; a removed error is taken out again, and the
        /// resulting collection change re-raises IsAddButtonEnalbed.
        /// </summary>
        public void OnValidationError(object sender, ValidationErrorEventArgs e)
        {
            if (e.Action == ValidationErrorEventAction.Added)
                ValidationErrors.Add(e.Error);
            else
                ValidationErrors.Remove(e.Error);
        }

    }

}

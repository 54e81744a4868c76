namespace IXVEVO.SCCM.DeviceGroup.ViewModel
{
    /// <summary>
    /// The kind of a main window page: the device list or the group tree.
    /// </summary>
    public enum ViewModelType
    {
        DEVICE_LIST,
        GROUP_TREE
    }
}

namespace IXVEVO.SCCM.DeviceGroup.ViewModel
{
    /// <summary>
    /// The page of the add-device dialog, as AddDeviceDialogVM.DiscoveryMode holds it.
    /// </summary>
    public enum DiscoverMode
    {
        AUTOMATIC = 0,
        MANUA = 1
    }
}

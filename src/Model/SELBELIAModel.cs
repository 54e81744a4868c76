/*
 * Gives callers blocking access to the device and group lists. The constructor picks up the shared
 * SELBELIAManager instance. Each getter starts the matching async call, waits on its task and
 * returns the result.
 */
using System.Collections.Generic;

using IXVEVO.SCCM.SELBELIAInterface;
using System.Threading.Tasks;
using IXVEVO.Selbelia.Web.DeviceMgmt;

namespace IXVEVO.SCCM.DeviceGroup.Model
{
    /// <summary>
    /// Synchronous wrappers over SELBELIAManager's async calls.
    /// </summary>
    public class SELBELIAModel
    {
        private SELBELIAManager _smManager;
        public SELBELIAManager smManager
        {
            get { return _smManager; }
            set { _smManager = value; }
        }

        public SELBELIAModel()
        {
            _smManager = SELBELIAManager.Instance;
        }

        public List<Device> GetDeviceList()
        {
            Task<List<Device>> tResult = _smManager.GetAllDeviceList();
            // Blocks the calling thread until the fetch ends; a faulted task throws an
            // AggregateException here.
            tResult.Wait();
            return tResult.Result;
        }

        public List<IXVEVO.Selbelia.Web.GroupMgmt.Group> GetGroupList()
        {
            Task<List<IXVEVO.Selbelia.Web.GroupMgmt.Group>> tResult = _smManager.GetGroups();
            tResult.Wait();
            return tResult.Result;
        }
    }
}

// Stand-in for the maker's IXVEVO.SCCM.Asset library: a window that shows a busy cover while work runs.
namespace IXVEVO.SCCM.Asset
{
    public interface IAsyncProgressVisible
    {
        void OnAsyncOperationStarted(object sender);
        void OnAsyncOperationFinished(object sender);
    }
}

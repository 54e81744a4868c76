// Stand-in for the maker's IXVEVO.SCCM.Asset library: the toolbar button, here a plain button.
namespace IXVEVO.SCCM.Asset.Control
{
    public class ImageTextButton : System.Windows.Controls.Button
    {
    }
}

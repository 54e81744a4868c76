// Stand-in for the maker's IXVEVO.SCCM.Asset library: a busy overlay that covers its cell and takes
// the clicks while it is visible.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IXVEVO.SCCM.Asset.Control
{
    public class ProgressRingCover : System.Windows.Controls.Control
    {
        public ProgressRingCover()
        {
            Background = new SolidColorBrush(Color.FromArgb(0x80, 0xFF, 0xFF, 0xFF));

            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetValue(TextBlock.TextProperty, "Working...");
            text.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            text.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);

            var cover = new FrameworkElementFactory(typeof(Border));
            cover.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            cover.AppendChild(text);
            Template = new ControlTemplate(typeof(ProgressRingCover)) { VisualTree = cover };
        }
    }
}

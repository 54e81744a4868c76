using System;
using System.Globalization;
using System.Windows.Data;

using IXVEVO.SCCM.SELBELIAInterface.Resources;

namespace IXVEVO.SCCM.DeviceGroup.View.Content
{
    /// <summary>
    /// Shows the display text of a lookup key, such as DeviceItem.DeviceStatus, as the sort of
    /// its column compares it.
    /// </summary>
    public class MUIStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return MUIManager.Instance.GetString(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

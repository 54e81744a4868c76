/*
 * Supplies IComparer sorters for DeviceItem rows: one compares IP addresses part by part as
 * numbers, one compares last-assessed dates as DateTime values, and one compares a chosen column
 * as text. All three share the same rules. A pair that is not two DeviceItems counts as equal, and
 * two empty values are equal. A direction flag of true keeps the natural order and false reverses
 * it. Empty values go after filled ones in ascending order and before them in descending order.
 */
using System;
using System.Collections;

using IXVEVO.SCCM.DeviceGroup.ViewModel;

using IXVEVO.SCCM.SELBELIAInterface.Resources;

namespace IXVEVO.SCCM.DeviceGroup.View.Content
{
    public class SortIpaddresses : IComparer
    {
        /// <summary>
        /// True sorts ascending; false flips the sign of every result, including the empty-value
        /// cases.
        /// </summary>
        private bool _direction;

        public SortIpaddresses(bool direction)
        {
            _direction = direction;
        }

        public int Compare(object x, object y)
        {
            if (!(x is DeviceItem))
            {
                return 0;
            }
            if (!(y is DeviceItem))
            {
                return 0;
            }
            DeviceItem xx = x as DeviceItem;
            DeviceItem yy = y as DeviceItem;

            if ((string.IsNullOrEmpty(xx.IpAddress)) && (string.IsNullOrEmpty(yy.IpAddress)))
            {
                return 0;
            }
            // Filled x against empty y: ascending puts x first (-1), descending puts it last (1).
            if ((!string.IsNullOrEmpty(xx.IpAddress)) && (string.IsNullOrEmpty(yy.IpAddress)))
            {
                if (true == _direction)
                {
                    return -1;
                }
                return 1;
            }
            if ((string.IsNullOrEmpty(xx.IpAddress)) && (!string.IsNullOrEmpty(yy.IpAddress)))
            {
                // Equals 1 when ascending and -1 when descending, mirroring the opposite case
                // above.
                return ((true == _direction) ? 1 : -1);
            }

            string[] x_iplist = xx.IpAddress.Split('.');
            string[] y_iplist = yy.IpAddress.Split('.');

            int i = 0;
            // Walks x's dot-separated parts and parses each as an integer, together with y's part
            // at the same position; the first differing pair decides the order.
            foreach (string ipx in x_iplist)
            {
                int xValue = int.Parse(ipx);
                int yValue = int.Parse(y_iplist[i]);
                if (xValue != yValue)
                {
                    return ((true == _direction) ? 1 : -1) * (xValue - yValue);
                }
                i++;
            }
            // Every part of x matched the same part of y, so the items count as equal.
            return 0;
        }
    }
    public class SortDeviceAssessDate : IComparer
    {
        private bool _direction;
        public SortDeviceAssessDate(bool direction)
        {
            _direction = direction;
        }

        public int Compare(object x, object y)
        {
            if (!(x is DeviceItem))
            {
                return 0;
            }
            if (!(y is DeviceItem))
            {
                return 0;
            }
            DeviceItem xx = x as DeviceItem;
            DeviceItem yy = y as DeviceItem;
            if ((string.IsNullOrEmpty(xx.LastAssessedDate)) && (string.IsNullOrEmpty(yy.LastAssessedDate)))
            {
                return 0;
            }
            if ((!string.IsNullOrEmpty(xx.LastAssessedDate)) && (string.IsNullOrEmpty(yy.LastAssessedDate)))
            {
                if (true == _direction)
                {
                    return -1;
                }
                return 1;
            }
            if ((string.IsNullOrEmpty(xx.LastAssessedDate)) && (!string.IsNullOrEmpty(yy.LastAssessedDate)))
            {
                return ((true == _direction) ? 1 : -1);
            }

            // Both dates are filled here; Convert.ToDateTime parses the text using the current
            // culture.
            var dt1 = Convert.ToDateTime(xx.LastAssessedDate);
            var dt2 = Convert.ToDateTime(yy.LastAssessedDate);
            // DateTime.CompareTo orders by time, so ascending gives oldest first.
            return ((true == _direction) ? 1 : -1) * dt1.CompareTo(dt2);
        }
    }
    /// <summary>
    /// Sorts on any one column named by DeviceItemColumn, reading both items' value for that column
    /// as a string and comparing the strings.
    /// </summary>
    public class SortOtherDeviceItem : IComparer
    {
        public enum DeviceItemColumn
        {
            AssessmentStatus,
            DeviceStatus,
            IpAddress,
            Hostname,
            Model,
            GroupName,
            IsLicensed,
            LastAssessedDate,
            LastAssessedPolicyName,
            DeviceSupportedStatus,
            Name
        }

        private bool _direction;
        private DeviceItemColumn _itemColumn;

        public SortOtherDeviceItem(DeviceItemColumn col, bool direction)
        {
            _itemColumn = col;
            _direction = direction;
        }

        public int Compare(object x, object y)
        {
            if (!(x is DeviceItem))
            {
                return 0;
            }
            if (!(y is DeviceItem))
            {
                return 0;
            }
            DeviceItem xx = x as DeviceItem;
            DeviceItem yy = y as DeviceItem;
            string xxValue = "";
            string yyValue = "";
            if (DeviceItemColumn.AssessmentStatus == _itemColumn)
            {
                xxValue = xx.AssessmentStatus;
                yyValue = yy.AssessmentStatus;
            }
            else if (DeviceItemColumn.DeviceStatus == _itemColumn)
            {
                //get translate string
                xxValue = MUIManager.Instance.GetString(xx.DeviceStatus);
                // Both statuses go through MUIManager, so device status sorts by the translated
                // text rather than by the raw value.
                yyValue = MUIManager.Instance.GetString(yy.DeviceStatus);
            }
            else if (DeviceItemColumn.IpAddress == _itemColumn)
            {
                xxValue = xx.IpAddress;
                yyValue = yy.IpAddress;
            }
            else if (DeviceItemColumn.Hostname == _itemColumn)
            {
                xxValue = xx.Hostname;
                yyValue = yy.Hostname;
            }
            else if (DeviceItemColumn.Model == _itemColumn)
            {
                xxValue = xx.Model;
                yyValue = yy.Model;
            }
            else if (DeviceItemColumn.GroupName == _itemColumn)
            {
                xxValue = xx.GroupName;
                yyValue = yy.GroupName;
            }
            else if (DeviceItemColumn.IsLicensed == _itemColumn)
            {
                xxValue = xx.IsLicensed;
                yyValue = yy.IsLicensed;
            }
            else if (DeviceItemColumn.LastAssessedDate == _itemColumn)
            {
                // Dates here are compared as plain text, unlike SortDeviceAssessDate, which parses
                // them first.
                xxValue = xx.LastAssessedDate;
                yyValue = yy.LastAssessedDate;
            }
            else if (DeviceItemColumn.LastAssessedPolicyName == _itemColumn)
            {
                xxValue = xx.LastAssessedPolicyName;
                yyValue = yy.LastAssessedPolicyName;
            }
            else if (DeviceItemColumn.DeviceSupportedStatus == _itemColumn)
            {
                xxValue = xx.DeviceSupportedStatus;
                yyValue = yy.DeviceSupportedStatus;
            }
            else if (DeviceItemColumn.Name == _itemColumn)
            {
                xxValue = xx.Name;
                yyValue = yy.Name;
            }
            else
            {
                // A column value not handled above leaves every pair equal.
                return 0;
            }

            // Same empty-value rules as the two sorters above.
            if ((string.IsNullOrEmpty(xxValue)) && (string.IsNullOrEmpty(yyValue)))
            {
                return 0;
            }
            if ((!string.IsNullOrEmpty(xxValue)) && (string.IsNullOrEmpty(yyValue)))
            {
                if (true == _direction)
                {
                    return -1;
                }
                return 1;
            }
            if ((string.IsNullOrEmpty(xxValue)) && (!string.IsNullOrEmpty(yyValue)))
            {
                return ((true == _direction) ? 1 : -1);
            }
            // String.CompareTo uses a culture-sensitive comparison under the current culture; the
            // direction flag then keeps or reverses its sign.
            return ((true == _direction) ? 1 : -1) * xxValue.CompareTo(yyValue);
        }
    }
}

// Stand-in for the maker's IXVEVO.SCCM.Asset library: the base class of the program's view models.
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace IXVEVO.SCCM.Asset.ViewModel
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public static class MemberInfoGetting
        {
            /// <summary>
            /// The name of the property or field that the expression reads, e.g. () => IsEnable gives "IsEnable".
            /// </summary>
            public static string GetMemberName<T>(Expression<Func<T>> member)
            {
                return ((MemberExpression)member.Body).Member.Name;
            }
        }
    }
}

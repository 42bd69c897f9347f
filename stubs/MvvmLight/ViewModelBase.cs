// MvvmLight 的替身：GalaSoft.MvvmLight.ViewModelBase，属性通知交给 CommunityToolkit.Mvvm 的 ObservableObject。
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Linq.Expressions;

namespace GalaSoft.MvvmLight
{
    public abstract class ViewModelBase : ObservableObject
    {
        /// <summary>
        /// Not virtual here, unlike MvvmLight.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            OnPropertyChanged(((MemberExpression)propertyExpression.Body).Member.Name);
        }
    }
}

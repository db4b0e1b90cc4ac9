/*
 * Stands in for Prism's ViewModelLocator and ViewModelLocationProvider (Prism is not served by
 * this workplace's NuGet). A view with AutoWireViewModel="True" gets as DataContext the view model
 * that the factory builds for it: X.Views.Name -> X.ViewModels.NameViewModel, and
 * X.Views.NameView -> X.ViewModels.NameViewModel.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Mvvm")]

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        public static readonly DependencyProperty AutoWireViewModelProperty =
            DependencyProperty.RegisterAttached("AutoWireViewModel", typeof(bool), typeof(ViewModelLocator),
                new PropertyMetadata(false, AutoWireViewModelChanged));

        public static bool GetAutoWireViewModel(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoWireViewModelProperty);
        }

        public static void SetAutoWireViewModel(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoWireViewModelProperty, value);
        }

        private static void AutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(d) || !(bool)e.NewValue || !(d is FrameworkElement view)) return;
            var viewModel = ViewModelLocationProvider.CreateViewModel(view.GetType());
            if (viewModel != null) view.DataContext = viewModel;
        }
    }

    public static class ViewModelLocationProvider
    {
        private static Func<Type, object> defaultViewModelFactory = Activator.CreateInstance;

        public static void SetDefaultViewModelFactory(Func<Type, object> factory)
        {
            defaultViewModelFactory = factory;
        }

        /// <summary>
        /// Only the naming convention is tried here, inside the view's own assembly. Prism's
        /// provider first consults view model types and factories registered for a view, and this
        /// stub offers no way to register them.
        /// </summary>
        internal static object CreateViewModel(Type viewType)
        {
            var name = viewType.FullName.Replace(".Views.", ".ViewModels.");
            name += name.EndsWith("View") ? "Model" : "ViewModel";
            var viewModelType = viewType.Assembly.GetType(name);
            return viewModelType == null ? null : defaultViewModelFactory(viewModelType);
        }
    }
}

/*
 * Builds one Autofac container in the static constructor, then resolves a view model from it
 * whenever a view's attached AutoWireViewModel property changes. The view model's type is looked
 * up by name in the view's own assembly. Only NavigationService is registered as a single
 * instance; the other registrations give a new object on each resolve, so each view gets its own
 * view model.
 */
using System;
using Autofac;
using Expriment2.Operations;
using Expriment2.Providers;
using Xamarin.Forms;

namespace Expriment2.ViewModels.Base
{
    /// <summary>
    /// Gives each view that sets AutoWireViewModel the view model of the same name:
    /// Views.XView gets ViewModels.XViewModel, resolved from the container.
    /// </summary>
    public static class ViewModelLocator
    {
        private static readonly IContainer _container;

        public static readonly BindableProperty AutoWireViewModelProperty =
            BindableProperty.CreateAttached("AutoWireViewModel", typeof(bool), typeof(ViewModelLocator), default(bool), propertyChanged: OnAutoWireViewModelChanged);

        public static bool GetAutoWireViewModel(BindableObject bindable)
        {
            return (bool)bindable.GetValue(AutoWireViewModelProperty);
        }

        public static void SetAutoWireViewModel(BindableObject bindable, bool value)
        {
            bindable.SetValue(AutoWireViewModelProperty, value);
        }

        static ViewModelLocator()
        {
            var builder = new ContainerBuilder();
            builder.RegisterType<NavigationService>().As<INavigationService>().SingleInstance();
            builder.RegisterType<AppStateRepository>().As<IAppStateRepository>();
            builder.RegisterType<StartupRepository>().As<IStartupRepository>();
            builder.RegisterType<AppStatePersister>().As<IAppStatePersister>();
            // The platform head registers its picker with the DependencyService.
            builder.Register(c => DependencyService.Get<IMediaPicker>()).As<IMediaPicker>();
            builder.RegisterType<MediaSpeedChangerViewModel>();
            builder.RegisterType<PickMediaViewModel>();
            builder.RegisterType<RateViewModel>();
            _container = builder.Build();
        }

        public static T Resolve<T>()
        {
            // Autofac throws for any type not registered in the static constructor.
            return _container.Resolve<T>();
        }

        private static void OnAutoWireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var viewType = bindable.GetType();
            // For example, Expriment2.Views.MediaSpeedChangerView becomes
            // Expriment2.ViewModels.MediaSpeedChangerViewModel.
            var viewModelName = viewType.FullName.Replace(".Views.", ".ViewModels.") + "Model";
            var viewModelType = viewType.Assembly.GetType(viewModelName);
            // A view with no matching view model keeps its BindingContext.
            if (viewModelType != null)
            {
                // Resolving by type lets the container fill in the view model's constructor
                // dependencies.
                bindable.BindingContext = _container.Resolve(viewModelType);
            }
        }
    }
}

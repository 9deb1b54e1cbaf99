// Stands in for MvvmCross's view models, navigation requests and view contracts as EasyEntry calls them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using MvvmCross.Core.Views;
using MvvmCross.Platform;

namespace MvvmCross.Core.ViewModels
{
    public interface IMvxViewModel : INotifyPropertyChanged { }
    public interface IMvxAppStart { void Start(object hint = null); }
    public interface IMvxApplication { void Initialize(); }
    public class MvxPresentationHint { }

    public class MvxApplication : IMvxApplication
    {
        public virtual void Initialize() { }
        protected IEnumerable<Type> CreatableTypes() => GetType().Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract);
        protected void RegisterAppStart(IMvxAppStart appStart) => Mvx.RegisterSingleton(appStart);
    }

    public class MvxViewModelRequest
    {
        /// <summary>
        /// Keeps only the view model type and parameters; presentationValues and requestedBy are
        /// dropped, unlike MvvmCross's request, which exposes both.
        /// </summary>
        public MvxViewModelRequest(Type viewModelType, IDictionary<string, string> parameterValues, IDictionary<string, string> presentationValues, object requestedBy)
        {
            ViewModelType = viewModelType; ParameterValues = parameterValues;
        }
        public Type ViewModelType { get; set; }
        public IDictionary<string, string> ParameterValues { get; }
    }

    public class MvxNavigatingObject
    {
        protected bool ShowViewModel<TViewModel>(object parameterValuesObject = null) where TViewModel : IMvxViewModel =>
            Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(new MvxViewModelRequest(typeof(TViewModel), parameterValuesObject?.GetType().GetProperties()
                .ToDictionary(p => p.Name, p => p.GetValue(parameterValuesObject) is object v ? TypeDescriptor.GetConverter(v).ConvertToInvariantString(v) : null), null, null));
    }

    public class MvxViewModel : MvxNavigatingObject, IMvxViewModel
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises on the calling thread, whereas MvvmCross by default moves the event to the main
        /// thread.
        /// </summary>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> property) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));
        protected void Close(IMvxViewModel viewModel) => Mvx.Resolve<IMvxViewDispatcher>().Close(viewModel);
    }

    public interface IMvxViewModelLoader { IMvxViewModel LoadViewModel(MvxViewModelRequest request, object savedState); }

    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        /// <summary>
        /// Ignores savedState, which MvvmCross would pass to the view model's ReloadState after
        /// Init.
        /// </summary>
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request, object savedState)
        {
            var vm = (IMvxViewModel)Mvx.IocConstruct(request.ViewModelType);
            var init = request.ViewModelType.GetMethod("Init");
            init?.Invoke(vm, init.GetParameters().Select(p => Arg(p.ParameterType, p.Name, request.ParameterValues)).ToArray());
            return vm;
        }
        static object FromText(string s, Type t) => s == null ? null : TypeDescriptor.GetConverter(t).ConvertFromInvariantString(s);
        static object Arg(Type t, string name, IDictionary<string, string> values)
        {
            if (values.TryGetValue(name, out var s) || t == typeof(string)) return FromText(s, t);
            var o = Activator.CreateInstance(t);
            foreach (var q in t.GetProperties().Where(q => q.CanWrite && values.ContainsKey(q.Name)))
                q.SetValue(o, FromText(values[q.Name], q.PropertyType));
            return o;
        }
    }

    public interface IMvxCommand : ICommand { void Execute(); }

    public class MvxCommand : IMvxCommand
    {
        readonly Action execute; readonly Func<bool> canExecute;
        public MvxCommand(Action execute, Func<bool> canExecute = null) { this.execute = execute; this.canExecute = canExecute; }
        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter) => canExecute == null || canExecute();
        public void Execute() { if (CanExecute(null)) execute(); }
        public void Execute(object parameter) => Execute();
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}

namespace MvvmCross.Core.Views
{
    using MvvmCross.Core.ViewModels;
    public interface IMvxView { IMvxViewModel ViewModel { get; } }
    public interface IMvxViewPresenter { void Show(MvxViewModelRequest request); }
    public interface IMvxViewDispatcher
    {
        bool ShowViewModel(MvxViewModelRequest request);
        void Close(IMvxViewModel viewModel);
    }
}

// Stands in for MvvmCross's view models, navigation requests and view contracts as EasyEntry calls them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using Newtonsoft.Json;

namespace MvvmCross.Core.ViewModels
{
    public interface IMvxViewModel : INotifyPropertyChanged { }
    public interface IMvxAppStart { void Start(object hint = null); }
    public interface IMvxApplication { void Initialize(); }
    public class MvxPresentationHint { }

    public class MvxApplication : IMvxApplication
    {
        public virtual void Initialize() { }
        protected IEnumerable<Type> CreatableTypes() => GetType().Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.Name.Contains("<"));
        protected void RegisterAppStart(IMvxAppStart appStart) => Mvx.RegisterSingleton(appStart);
    }

    public class MvxViewModelRequest
    {
        public MvxViewModelRequest() { }
        public MvxViewModelRequest(Type viewModelType, IDictionary<string, string> parameterValues, IDictionary<string, string> presentationValues, object requestedBy)
        {
            ViewModelType = viewModelType; ParameterValues = parameterValues; PresentationValues = presentationValues;
        }
        public Type ViewModelType { get; set; }
        public IDictionary<string, string> ParameterValues { get; set; }
        public IDictionary<string, string> PresentationValues { get; set; }

        static bool IsClass(Type t) => t.IsClass && t != typeof(string);
        internal static string ToText(object v) => v == null ? null : v is string s ? s : IsClass(v.GetType()) ? JsonConvert.SerializeObject(v) : TypeDescriptor.GetConverter(v).ConvertToInvariantString(v);
        internal static object FromText(string s, Type t) => s == null || t == typeof(string) ? s : IsClass(t) ? JsonConvert.DeserializeObject(s, t) : TypeDescriptor.GetConverter(t).ConvertFromInvariantString(s);
        internal static Dictionary<string, string> Values(object o) => o == null ? new Dictionary<string, string>() :
            o.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0).ToDictionary(p => p.Name, p => ToText(p.GetValue(o)));
        internal static object Arg(ParameterInfo p, IDictionary<string, string> values)
        {
            var t = p.ParameterType;
            if (values.TryGetValue(p.Name, out var s)) return FromText(s, t);
            if (IsClass(t))
            {
                var o = Activator.CreateInstance(t);
                foreach (var q in t.GetProperties().Where(q => q.CanWrite && values.ContainsKey(q.Name)))
                    q.SetValue(o, FromText(values[q.Name], q.PropertyType));
                return o;
            }
            return p.HasDefaultValue ? p.DefaultValue : t.IsValueType ? Activator.CreateInstance(t) : null;
        }
    }

    public class MvxNavigatingObject
    {
        protected bool ShowViewModel<TViewModel>(object parameterValuesObject = null) where TViewModel : IMvxViewModel =>
            Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(new MvxViewModelRequest(typeof(TViewModel), MvxViewModelRequest.Values(parameterValuesObject), null, null));
    }

    public class MvxViewModel : MvxNavigatingObject, IMvxViewModel
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged<T>(Expression<Func<T>> property) =>
            RaisePropertyChanged(((MemberExpression)((property.Body as UnaryExpression)?.Operand ?? property.Body)).Member.Name);
        protected void RaisePropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        protected bool Close(IMvxViewModel viewModel) { Mvx.Resolve<IMvxViewDispatcher>().Close(viewModel); return true; }
    }

    public interface IMvxViewModelLoader { IMvxViewModel LoadViewModel(MvxViewModelRequest request, object savedState); }

    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request, object savedState)
        {
            var vm = (IMvxViewModel)Mvx.IocConstruct(request.ViewModelType);
            var init = request.ViewModelType.GetMethod("Init");
            var values = request.ParameterValues ?? new Dictionary<string, string>();
            init?.Invoke(vm, init.GetParameters().Select(p => MvxViewModelRequest.Arg(p, values)).ToArray());
            return vm;
        }
    }

    public interface IMvxCommand : ICommand { void Execute(); bool CanExecute(); void RaiseCanExecuteChanged(); }

    public class MvxCommand : IMvxCommand
    {
        readonly Action execute; readonly Func<bool> canExecute;
        public MvxCommand(Action execute, Func<bool> canExecute = null) { this.execute = execute; this.canExecute = canExecute; }
        public event EventHandler CanExecuteChanged;
        public bool CanExecute() => canExecute == null || canExecute();
        public bool CanExecute(object parameter) => CanExecute();
        public void Execute() { if (CanExecute()) execute(); }
        public void Execute(object parameter) => Execute();
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}

namespace MvvmCross.Core.Views
{
    using MvvmCross.Core.ViewModels;
    public interface IMvxView { object DataContext { get; set; } IMvxViewModel ViewModel { get; set; } }
    public interface IMvxViewPresenter
    {
        void Show(MvxViewModelRequest request);
        void ChangePresentation(MvxPresentationHint hint);
        void AddPresentationHintHandler<THint>(Func<THint, bool> action) where THint : MvxPresentationHint;
    }
    public interface IMvxViewDispatcher
    {
        bool ShowViewModel(MvxViewModelRequest request);
        bool RequestMainThreadAction(Action action);
        void Close(IMvxViewModel viewModel);
    }
}

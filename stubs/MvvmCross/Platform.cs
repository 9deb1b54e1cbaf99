// Stands in for MvvmCross's platform layer (IoC, trace, weak subscriptions, converters, plugins) as EasyEntry calls it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Platform
{
    public static class Mvx
    {
        static readonly Dictionary<Type, Func<object>> map = new Dictionary<Type, Func<object>>();
        static void Set(Type t, Func<object> f) { lock (map) map[t] = f; }
        static object Get(Type t)
        {
            Func<object> f;
            lock (map) if (!map.TryGetValue(t, out f)) throw new InvalidOperationException("Nothing registered for " + t);
            return f();
        }
        internal static void RegisterLazy(IEnumerable<Type> ifaces, Type type)
        {
            var l = new Lazy<object>(() => IocConstruct(type), System.Threading.LazyThreadSafetyMode.PublicationOnly);
            foreach (var i in ifaces) Set(i, () => l.Value);
        }
        public static T Resolve<T>() => (T)Get(typeof(T));
        public static void RegisterSingleton<T>(T o) => Set(typeof(T), () => o);
        public static void LazyConstructAndRegisterSingleton<TInterface, TType>() where TType : TInterface => RegisterLazy(new[] { typeof(TInterface) }, typeof(TType));
        public static void ConstructAndRegisterSingleton<TInterface, TType>() where TType : TInterface => RegisterSingleton<TInterface>((TType)IocConstruct(typeof(TType)));
        internal static object IocConstruct(Type type)
        {
            // Throws unless the type has exactly one public constructor, whereas MvvmCross's
            // container chooses among several.
            var c = type.GetConstructors().Single();
            return c.Invoke(c.GetParameters().Select(p => Get(p.ParameterType)).ToArray());
        }
        public static void Trace(string format, params object[] args) => MvxTrace.Trace(format, args);
        public static void TaggedError(string tag, string format, params object[] args) => MvxTrace.Trace("error " + tag + ": " + MvxTrace.Format(format, args));
        public static void TaggedWarning(string tag, string format, params object[] args) => MvxTrace.Trace("warning " + tag + ": " + MvxTrace.Format(format, args));
    }
}

namespace MvvmCross.Platform.Platform
{
    public static class MvxTrace
    {
        internal static string Format(string format, object[] args) => args == null || args.Length == 0 ? format : string.Format(format, args);
        public static void Trace(string format, params object[] args) => Console.Error.WriteLine("mvx: " + Format(format, args));
    }
}

namespace MvvmCross.Platform.IoC
{
    public static class MvxTypeExtensions
    {
        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string end) => types.Where(t => t.Name.EndsWith(end));
        public static IEnumerable<KeyValuePair<Type, Type[]>> AsInterfaces(this IEnumerable<Type> types) => types.Select(t => new KeyValuePair<Type, Type[]>(t, t.GetInterfaces()));
        public static void RegisterAsLazySingleton(this IEnumerable<KeyValuePair<Type, Type[]>> pairs)
        {
            foreach (var p in pairs) Mvx.RegisterLazy(p.Value, p.Key);
        }
    }
}

namespace MvvmCross.Platform.WeakSubscription
{
    public static class MvxWeakSubscriptionExtensions
    {
        public static IDisposable WeakSubscribe<T>(this INotifyPropertyChanged source, string propertyName, EventHandler<PropertyChangedEventArgs> handler) => new Sub(source, propertyName, handler);
        class Sub : IDisposable
        {
            readonly INotifyPropertyChanged src; readonly string name; readonly WeakReference target; readonly MethodInfo method;
            public Sub(INotifyPropertyChanged s, string n, EventHandler<PropertyChangedEventArgs> h)
            {
                src = s; name = n; method = h.Method; target = new WeakReference(h.Target);
                src.PropertyChanged += On;
            }
            void On(object s, PropertyChangedEventArgs e)
            {
                // Passes only events that name this exact property; a null or empty name, which
                // MvvmCross forwards as a change to every property, is dropped here.
                if (e.PropertyName != name) return;
                var t = target.Target;
                if (t == null) Dispose();
                else method.Invoke(t, new[] { s, e });
            }
            public void Dispose() => src.PropertyChanged -= On;
        }
    }
}

namespace MvvmCross.Platform.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}

namespace MvvmCross.Platform.Plugins
{
    public interface IMvxPluginLoader { void EnsureLoaded(); }
    public interface IMvxBootstrapAction { void Run(); }
    public class MvxPluginBootstrapAction<T> : IMvxBootstrapAction where T : IMvxPluginLoader, new()
    {
        public void Run() => new T().EnsureLoaded();
    }
    public static class MvxPluginPlatform
    {
        public static void RegisterPlatformImplementation<TInterface>()
        {
            var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).First(t => t.IsClass && typeof(TInterface).IsAssignableFrom(t));
            Mvx.RegisterLazy(new[] { typeof(TInterface) }, type);
        }
    }
}

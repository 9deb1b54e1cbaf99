// Stands in for Mono.Android's application types the app calls: activities, contexts, intents, dialogs, preferences, resources, support fragments and action bar.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace Java.Lang
{
  public class Object : Android.Runtime.IJavaObject { }
  public class RuntimeException : Exception { public RuntimeException(string m) : base(m) { } }
  public class IllegalStateException : RuntimeException { public IllegalStateException(string m) : base(m) { } }
}
namespace Android.Runtime { public interface IJavaObject { } }
namespace Android.App
{
  [AttributeUsage(AttributeTargets.Class)]
  public class ActivityAttribute : Attribute
  {
    public bool MainLauncher { get; set; }
    public bool NoHistory { get; set; }
    public LaunchMode LaunchMode { get; set; }
    public ConfigChanges ConfigurationChanges { get; set; }
    public Type ParentActivity { get; set; }
  }
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public class MetaDataAttribute : Attribute { public MetaDataAttribute(string name) { } public string Value { get; set; } }
  public class Application : Context { public static Context Context { get; } = new Application(); }
  public class Activity : Context
  {
    internal readonly FrameLayout Content;
    internal int S;
    internal bool Saved;
    internal Menu Menu;
    internal ActionBar Bar;
    internal FragmentManager Fm;
    public Activity() { Content = new FrameLayout(this) { Id = Resource.Id.Content }; }
    public Intent Intent { get; set; }
    bool finishing;
    public Window Window { get; } = new Window();
    public MenuInflater MenuInflater => new MenuInflater(this);
    public LayoutInflater LayoutInflater => new LayoutInflater(this);
    public View CurrentFocus => Device.Focus != null && Device.Focus.Root == Content ? Device.Focus : null;
    public ScreenOrientation RequestedOrientation { set => Device.Orient(value); }
    protected virtual void OnCreate(Bundle savedInstanceState) { }
    protected virtual void OnResume() { }
    protected virtual void OnDestroy() { }
    public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
    public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
    public virtual void OnBackPressed() => Finish();
    public virtual void SetContentView(int layoutResId) => LayoutInflater.Inflate(layoutResId, Content);
    public View FindViewById(int id) => Content.FindViewById(id);
    public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
    /// <summary>
    /// Always returns true and leaves the window unchanged, whatever feature is asked for.
    /// </summary>
    public bool RequestWindowFeature(WindowFeatures featureId) => true;
    public void Finish() { if (finishing) return; finishing = true; Device.Post(() => Device.Finish(this)); }
    internal void MoveTo(int t)
    {
      if (S < 1 && t >= 1) { OnCreate(null); S = 1; }
      if (S < 2 && t >= 2) { Fm?.Exec(); Saved = false; S = 2; Fm?.Move(2); }
      if (S < 3 && t >= 3) { OnResume(); S = 3; Fm?.Move(3); if (Menu == null) { var m = new Menu(); if (OnCreateOptionsMenu(m)) Menu = m; } }
      if (S > 2 && t < 3) { Fm?.Move(2); S = 2; }
      if (S > 1 && t < 2) { Fm?.Move(1); Saved = true; S = 1; }
      if (S > 0 && t < 1) { Fm?.Move(0); OnDestroy(); S = 0; }
      Device.Dirty = true;
    }
  }
  public class AlertDialog
  {
    internal string Title = "", Message = "", Button;
    internal EventHandler<DialogClickEventArgs> OnOk;
    internal void Show() { Device.Dialog = this; Device.Print("dialog: " + (Title == "" ? "" : Title + ": ") + Device.Esc(Message)); }
    internal void Ok() { Device.Dialog = null; OnOk?.Invoke(this, new DialogClickEventArgs()); }
    public class Builder
    {
      readonly AlertDialog d = new();
      /// <summary>
      /// The context is ignored; the built dialog is only recorded as Device.Dialog and printed,
      /// with nothing drawn.
      /// </summary>
      public Builder(Context context) { }
      public Builder SetTitle(string title) { d.Title = title ?? ""; return this; }
      public Builder SetMessage(string message) { d.Message = message ?? ""; return this; }
      public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { d.Button = text; d.OnOk = handler; return this; }
      public AlertDialog Show() { d.Show(); return d; }
    }
  }
}
namespace Android.Content
{
  public class Context : Java.Lang.Object
  {
    public const string InputMethodService = "input_method";
    public string PackageName => Device.Manifest.Attribute("package")?.Value;
    public PackageManager PackageManager { get; } = new PackageManager();
    public Resources Resources { get; } = new Resources();
    public Context ApplicationContext => Android.App.Application.Context;
    public ContentResolver ContentResolver { get; } = new ContentResolver();
    public void StartActivity(Intent intent) => Device.Post(() => Device.Launch(intent));
    /// <summary>
    /// Only the input method service exists here; any other name gives null, unlike Android, which
    /// has many system services.
    /// </summary>
    public object GetSystemService(string name) => name == InputMethodService ? new InputMethodManager() : null;
  }
  public class ContentResolver { }
  public class Intent
  {
    public const string ActionView = "android.intent.action.VIEW";
    readonly Dictionary<string, string> extras = new();
    internal Type Component;
    public Intent(Context packageContext, Type type) { Component = type; }
    public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
    public string Action { get; set; }
    public Android.Net.Uri Data { get; set; }
    public Intent PutExtra(string name, string value) { extras[name] = value; return this; }
    public string GetStringExtra(string name) => extras.TryGetValue(name, out var v) ? v : null;
  }
  public class DialogClickEventArgs : EventArgs { }
  public interface ISharedPreferences { string GetString(string key, string defValue); ISharedPreferencesEditor Edit(); }
  public interface ISharedPreferencesEditor { ISharedPreferencesEditor PutString(string key, string value); bool Commit(); }
  class Prefs : ISharedPreferences, ISharedPreferencesEditor
  {
    readonly string file;
    readonly Dictionary<string, string> edits = new();
    public Prefs(string file) { this.file = file; }
    /// <summary>
    /// Preferences live in a JSON file that is read again on every GetString and Commit, and Commit
    /// merges the edits onto whatever the file holds at that moment.
    /// </summary>
    Dictionary<string, string> Load() => File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
    public string GetString(string key, string defValue) => Load().TryGetValue(key, out var v) ? v : defValue;
    public ISharedPreferencesEditor Edit() => new Prefs(file);
    public ISharedPreferencesEditor PutString(string key, string value) { edits[key] = value; return this; }
    public bool Commit() { var d = Load(); foreach (var e in edits) d[e.Key] = e.Value; edits.Clear(); File.WriteAllText(file, JsonSerializer.Serialize(d)); return true; }
  }
}
namespace Android.Content.PM
{
  [Flags] public enum ConfigChanges { Keyboard = 0x10, Orientation = 0x80, ScreenSize = 0x400 }
  public enum LaunchMode { Multiple, SingleTask }
  public enum ScreenOrientation { Landscape, Portrait }
  public enum PackageInfoFlags { }
  public class PackageInfo { public string VersionName { get; internal set; } }
  public class PackageManager
  {
    /// <summary>
    /// The package name and flags are ignored and the version comes from the manifest, so no
    /// package is ever reported missing as Android does.
    /// </summary>
    public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) =>
      new PackageInfo { VersionName = Device.Manifest.Attribute(System.Xml.Linq.XName.Get("versionName", Device.NsA))?.Value };
  }
}
namespace Android.Content.Res
{
  public enum Orientation { Portrait, Landscape }
  [Flags] public enum ScreenLayout { SizeNormal = 2, SizeLarge = 3, SizeXlarge = 4, SizeMask = 15 }
  public class Configuration
  {
    public Orientation Orientation => Device.W > Device.H ? Orientation.Landscape : Orientation.Portrait;
    public ScreenLayout ScreenLayout => Device.Tablet ? ScreenLayout.SizeXlarge : ScreenLayout.SizeNormal;
  }
  public class Resources
  {
    public Configuration Configuration { get; } = new Configuration();
    public Android.Util.DisplayMetrics DisplayMetrics => new Android.Util.DisplayMetrics { WidthPixels = Device.W, HeightPixels = Device.H };
  }
}
namespace Android.Util
{
  public interface IAttributeSet { string GetAttributeValue(string namespaceURI, string name); }
  public class DisplayMetrics { public int WidthPixels, HeightPixels; }
}
namespace Android.Net
{
  public class Uri { readonly string s; Uri(string s) { this.s = s; } public static Uri Parse(string uriString) => new Uri(uriString); public override string ToString() => s; }
}
namespace Android.Preferences
{
  public static class PreferenceManager { public static ISharedPreferences GetDefaultSharedPreferences(Context c) => new Prefs(Path.Combine(Device.Data, c.PackageName + "_preferences.json")); }
}
namespace Android.Provider
{
  /// <summary>
  /// Only android_id has a value, a random id kept in the data folder; any other name gives null
  /// here.
  /// </summary>
  public static class Settings { public static class Secure { public const string AndroidId = "android_id"; public static string GetString(ContentResolver r, string name) => name == AndroidId ? Device.AndroidId : null; } }
}
namespace Android.OS
{
  public class Bundle { }
  public interface IBinder { }
  public class Looper { public static Looper MainLooper { get; } = new Looper(); }
  public class Handler
  {
    /// <summary>
    /// The looper is ignored: every handler posts onto the one device loop.
    /// </summary>
    public Handler(Looper looper) { }
    public bool Post(Action a) { Device.Post(a); return true; }
    public bool PostDelayed(Action a, long delayMillis) { Device.Later(a, delayMillis); return true; }
  }
  public static class Build
  {
    /// <summary>
    /// Fixed values: the manufacturer, the Android release, and a model chosen only by whether a
    /// tablet is simulated.
    /// </summary>
    public static string Manufacturer => "Acme";
    public static string Model => Device.Tablet ? "Tab T10" : "Phone P5";
    public static class VERSION { public static string Release => "9"; }
  }
}
namespace Android.Support.V4.Content
{
  public static class ContextCompat { public static int GetColor(Context context, int id) => Device.Color(id); }
}
namespace Android.Support.V4.App
{
  public class FragmentActivity : Android.App.Activity
  {
    public FragmentActivity() { Fm = new FragmentManager { Act = this }; }
    public FragmentManager SupportFragmentManager => Fm;
  }
  public class Fragment : Java.Lang.Object
  {
    internal int S, Cid;
    internal FragmentManager Fm, Child;
    public View View { get; private set; }
    public FragmentActivity Activity => Fm?.Act;
    public Context Context => Activity;
    public FragmentManager ChildFragmentManager => Child ??= new FragmentManager { Act = Activity, Parent = this };
    public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
    public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
    public virtual void OnStart() { }
    public virtual void OnStop() { }
    public virtual void OnDestroyView() { }
    internal void MoveTo(int t)
    {
      if (S < 1 && t >= 1)
      {
        S = 1;
        var box = (ViewGroup)(Fm.Parent == null ? Activity.FindViewById(Cid) : Fm.Parent.View.FindViewById(Cid));
        View = OnCreateView(Activity.LayoutInflater, box, null);
        if (View != null) { box.AddView(View); OnViewCreated(View, null); }
      }
      if (S < 2 && t >= 2) { Child?.Exec(); OnStart(); S = 2; Child?.Move(2); }
      if (S > 1 && t < 2) { Child?.Move(1); OnStop(); S = 1; }
      if (S > 0 && t < 1) { Child?.Move(0); OnDestroyView(); (View?.Parent as ViewGroup)?.RemoveView(View); View = null; S = 0; }
      Device.Dirty = true;
    }
  }
  public class FragmentManager
  {
    internal FragmentActivity Act;
    internal Fragment Parent;
    readonly List<Fragment> list = new();
    readonly List<Action> pending = new();
    internal int State => Parent?.S ?? Act.S;
    public IList<Fragment> Fragments => list;
    public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
    internal void Commit(List<Action> ops)
    {
      if (Act.Saved) throw new Java.Lang.IllegalStateException("Can not perform this action after onSaveInstanceState");
      pending.AddRange(ops);
      Device.Post(Exec);
    }
    internal void Exec() { while (pending.Count > 0) { var a = pending[0]; pending.RemoveAt(0); a(); } }
    internal void Move(int s) { Exec(); foreach (var f in list.ToList()) f.MoveTo(s); }
    internal void Add(int id, Fragment f) { f.Fm = this; f.Cid = id; list.Add(f); f.MoveTo(State); }
  }
  public class FragmentTransaction
  {
    readonly FragmentManager m;
    readonly List<Action> ops = new();
    internal FragmentTransaction(FragmentManager m) { this.m = m; }
    public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag = null)
    {
      // The tag is ignored, so fragments can only be found again through the Fragments list.
      ops.Add(() => { foreach (var f in m.Fragments.Where(f => f.Cid == containerViewId).ToList()) { f.MoveTo(0); m.Fragments.Remove(f); } m.Add(containerViewId, fragment); });
      return this;
    }
    /// <summary>
    /// Returns 0, where Android returns a negative number for a transaction not added to the back
    /// stack.
    /// </summary>
    public int Commit() { m.Commit(ops); return 0; }
  }
}
namespace Android.Support.V7.App
{
  /// <summary>
  /// Showing the home icon does nothing here; only the up flag is kept, which the home command
  /// checks.
  /// </summary>
  public class ActionBar { internal bool Up; public void SetDisplayShowHomeEnabled(bool showHome) { } public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => Up = showHomeAsUp; }
  public class AppCompatActivity : FragmentActivity
  {
    public AppCompatActivity() { Bar = new ActionBar(); }
    public ActionBar SupportActionBar => Bar;
  }
}

// Stands in for Mono.Android's views as the app calls them: the view tree with measure and layout, touch, focus, menus, layout inflation from the app's .axml, colours and the keyboard.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Widget;

namespace Android.Graphics
{
  public struct Color
  {
    readonly int v;
    public Color(int argb) { v = argb; }
    public static Color Transparent => new(0);
    public int ToArgb() => v;
  }
  public class Paint { }
}
namespace Android.Graphics.Drawables
{
  public abstract class Drawable { }
  public class ColorDrawable : Drawable { public ColorDrawable(Color color) { Color = color; } public Color Color { get; } }
}
namespace Android.Text
{
  public class TextChangedEventArgs : EventArgs { }
}
namespace Android.Views.InputMethods
{
  public enum ImeAction { Done = 6 }
  public enum ShowFlags { Implicit = 1 }
  public enum HideSoftInputFlags { NotAlways = 2 }
  /// <summary>
  /// ShowSoftInput and HideSoftInputFromWindow show or hide no keyboard here and return true for
  /// any view or token, while Android's report whether the request was taken.
  /// </summary>
  public class InputMethodManager { public bool ShowSoftInput(View view, ShowFlags flags) => true; public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => true; }
}
namespace Android.Views
{
  public enum ViewStates { Visible = 0, Gone = 8 }
  [Flags] public enum GravityFlags { CenterHorizontal = 1, CenterVertical = 16, Center = 17 }
  public enum LayerType { Software = 1 }
  public enum WindowFeatures { CustomTitle = 7 }
  public enum MeasureSpecMode { Unspecified = 0, Exactly = 0x40000000, AtMost = int.MinValue }
  public class Window : IBinder { public void SetFeatureInt(WindowFeatures featureId, int value) { } }
  public class MotionEvent { }
  public interface IViewParent { }
  public interface IMenuItem { int ItemId { get; } }
  public interface IMenu { }
  class MenuItem : IMenuItem { public int ItemId { get; set; } }
  class Menu : IMenu { public readonly List<MenuItem> Items = new(); }
  public class MenuInflater
  {
    public MenuInflater(Context context) { }
    public void Inflate(int menuRes, IMenu menu)
    {
      // Only each item's id is read here; titles, icons and other item attributes that Android's
      // MenuInflater would apply are ignored.
      foreach (var e in Device.Xml("Menu", menuRes).Descendants("item"))
        ((Menu)menu).Items.Add(new MenuItem { ItemId = Device.IdOf(e.Attribute(XName.Get("id", Device.NsA)).Value) });
    }
  }
  class Attrs : IAttributeSet
  {
    readonly XElement e;
    public Attrs(XElement e) { this.e = e; }
    public string GetAttributeValue(string namespaceURI, string name) => e.Attribute(XName.Get(name, namespaceURI))?.Value;
  }
  public class LayoutInflater
  {
    public static Action<View, IAttributeSet> ViewInflated;
    readonly Context c;
    public LayoutInflater(Context context) { c = context; }
    public View Inflate(int resource, ViewGroup root)
    {
      var v = Make(Device.Xml("Layout", resource));
      root?.AddView(v);
      return root ?? v;
    }
    View Make(XElement e)
    {
      var n = e.Name.LocalName;
      var t = n.Contains('.') ? Device.App.GetType(n, false, true) : typeof(View).Assembly.GetType("Android.Widget." + n) ?? typeof(View).Assembly.GetType("Android.Webkit." + n);
      var at = new Attrs(e);
      var k = t.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
      var v = (View)(k != null ? k.Invoke(new object[] { c, at }) : Activator.CreateInstance(t, c));
      string A(string name) => at.GetAttributeValue(Device.NsA, name);
      if (A("id") is string id) v.Id = Device.IdOf(id);
      v.LayoutParameters = new ViewGroup.LayoutParams(Dim(A("layout_width")), Dim(A("layout_height")));
      foreach (var ce in e.Elements()) ((ViewGroup)v).AddView(Make(ce));
      ViewInflated?.Invoke(v, at);
      return v;
    }
    /// <summary>
    /// Any layout_width or layout_height other than wrap_content, a fixed size such as 100dp
    /// included, becomes -1 (match_parent) here, where Android would use the given size.
    /// </summary>
    static int Dim(string s) => s == "wrap_content" ? -2 : -1;
  }
  public class View : Java.Lang.Object
  {
    ViewStates vis;
    internal IOnTouchListener Toucher;
    public View(Context context) { Context = context; }
    public View(Context context, IAttributeSet attrs) : this(context) { }
    public Context Context { get; }
    public Resources Resources => Context.Resources;
    public int Id { get; set; }
    public object Tag { get; set; }
    public ViewStates Visibility { get => vis; set { vis = value; Device.Dirty = true; } }
    public IViewParent Parent { get; internal set; }
    public Drawable Background { get; set; }
    public ViewGroup.LayoutParams LayoutParameters { get; set; }
    public IBinder WindowToken => (Context as Android.App.Activity)?.Window;
    public int MeasuredWidth { get; private set; }
    public int MeasuredHeight { get; private set; }
    public int Left, Top, Right, Bottom;
    public int Width => Right - Left;
    public int Height => Bottom - Top;
    public event EventHandler Click;
    public event EventHandler<FocusChangeEventArgs> FocusChange;
    internal View Root => Parent is View p ? p.Root : this;
    public void SetOnTouchListener(IOnTouchListener l) => Toucher = l;
    public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
    /// <summary>
    /// Does nothing in this stub, while Android sets the view's layer type.
    /// </summary>
    public void SetLayerType(LayerType layerType, Paint paint) { }
    public void RequestLayout() => Device.Dirty = true;
    public View FindViewById(int id) => Find(v => v.Id == id);
    public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
    public View FindViewWithTag(object tag) => Find(v => Equals(v.Tag, tag));
    internal virtual View Find(Func<View, bool> p) => p(this) ? this : null;
    /// <summary>
    /// Returns true even with no Click handler, while Android's PerformClick returns true only when
    /// a click listener was called.
    /// </summary>
    public bool PerformClick() { Toggle(); Click?.Invoke(this, EventArgs.Empty); return true; }
    internal virtual void Toggle() { }
    internal void Focus(bool f) => FocusChange?.Invoke(this, new FocusChangeEventArgs(f));
    public void Measure(int w, int h) => OnMeasure(w, h);
    protected virtual void OnMeasure(int w, int h) => SetMeasuredDimension(Def(w, -1), Def(h, Want));
    internal virtual int Want => -1;
    internal static int Def(int spec, int want)
    {
      int s = MeasureSpec.GetSize(spec);
      var m = MeasureSpec.GetMode(spec);
      return m == MeasureSpecMode.Exactly || want < 0 && m == MeasureSpecMode.AtMost ? s : m == MeasureSpecMode.AtMost ? Math.Min(s, want) : Math.Max(want, 0);
    }
    protected void SetMeasuredDimension(int w, int h) { MeasuredWidth = w; MeasuredHeight = h; }
    public void Layout(int l, int t, int r, int b)
    {
      bool changed = l != Left || t != Top || r != Right || b != Bottom;
      Left = l; Top = t; Right = r; Bottom = b;
      OnLayout(changed, l, t, r, b);
    }
    protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
    internal virtual string Show() => Id != 0 || Background != null ? Bg : null;
    internal string Bg => (Background is ColorDrawable d ? $" bg=#{d.Color.ToArgb():X8}" : "") + (Device.Focus == this ? " focused" : "");
    internal string Bounds { get { int x = Left, y = Top; for (var p = Parent as View; p != null; p = p.Parent as View) { x += p.Left; y += p.Top; } return $" at={x},{y} size={Width}x{Height}"; } }
    public interface IOnTouchListener { bool OnTouch(View v, MotionEvent e); }
    public class FocusChangeEventArgs : EventArgs { public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; } public bool HasFocus { get; } }
    public static class MeasureSpec
    {
      public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => size & 0x3fffffff | (int)mode;
      public static int GetSize(int measureSpec) => measureSpec & 0x3fffffff;
      public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & ~0x3fffffff);
    }
  }
  public class SurfaceView : View
  {
    public SurfaceView(Context c) : base(c) { }
    internal override string Show() => Bounds;
  }
  public abstract class ViewGroup : View, IViewParent
  {
    readonly List<View> kids = new();
    public ViewGroup(Context c) : base(c) { }
    public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
    public int ChildCount => kids.Count;
    internal IEnumerable<View> Shown => kids.Where(k => k.Visibility != ViewStates.Gone);
    /// <summary>
    /// A negative index throws here from the list indexer, while Android returns null for any index
    /// out of range.
    /// </summary>
    public View GetChildAt(int index) => index < kids.Count ? kids[index] : null;
    /// <summary>
    /// A view that already has a parent is added again here without a check, while Android throws
    /// IllegalStateException for such a child.
    /// </summary>
    public void AddView(View child)
    {
      child.LayoutParameters ??= new LayoutParams(-1, -1);
      kids.Add(child); child.Parent = this; Device.Dirty = true;
    }
    public void RemoveView(View view) { if (kids.Remove(view)) { view.Parent = null; Device.Dirty = true; } }
    internal override View Find(Func<View, bool> p) => base.Find(p) ?? kids.Select(k => k.Find(p)).FirstOrDefault(v => v != null);
    protected abstract override void OnLayout(bool changed, int l, int t, int r, int b);
    internal override string Show() => Id != 0 ? Bg + Bounds : base.Show();
    public static int GetChildMeasureSpec(int spec, int padding, int childDimension)
    {
      var m = MeasureSpec.GetMode(spec);
      int s = Math.Max(0, MeasureSpec.GetSize(spec) - padding);
      if (childDimension >= 0) return MeasureSpec.MakeMeasureSpec(childDimension, MeasureSpecMode.Exactly);
      if (m == MeasureSpecMode.Unspecified) return MeasureSpec.MakeMeasureSpec(0, m);
      return MeasureSpec.MakeMeasureSpec(s, childDimension == -1 ? m : MeasureSpecMode.AtMost);
    }
    public class LayoutParams
    {
      public LayoutParams(int width, int height) { Width = width; Height = height; }
      public int Width { get; }
      public int Height { get; }
    }
  }
}

// Stands in for Mono.Android's widgets, web view, camera and audio as the app calls them; each shows on the device's screen what a person would see.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
  public class TextView : View
  {
    string text = "";
    public TextView(Context c) : base(c) { }
    public string Text { get => text; set { text = value ?? ""; TextChanged?.Invoke(this, new TextChangedEventArgs()); } }
    public event EventHandler<TextChangedEventArgs> TextChanged;
    public event EventHandler<EditorActionEventArgs> EditorAction;
    internal void Ime() => EditorAction?.Invoke(this, new EditorActionEventArgs(ImeAction.Done));
    internal override int Want => 48;
    internal override string Show() => $" text={Device.Q(Text)}" + Bg;
    public class EditorActionEventArgs : EventArgs { public EditorActionEventArgs(ImeAction actionId) { ActionId = actionId; } public ImeAction ActionId { get; } }
  }
  public class EditText : TextView { public EditText(Context c) : base(c) { } }
  public class Button : TextView { public Button(Context c) : base(c) { } }
  public class CompoundButton : Button
  {
    bool on;
    public CompoundButton(Context c) : base(c) { }
    public bool Checked { get => on; set { if (on == value) return; on = value; CheckedChange?.Invoke(this, new CheckedChangeEventArgs()); } }
    public event EventHandler<CheckedChangeEventArgs> CheckedChange;
    internal override void Toggle() => Checked = !Checked;
    internal override string Show() => base.Show() + (Checked ? " checked" : " unchecked");
    public class CheckedChangeEventArgs : EventArgs { }
  }
  public class CheckBox : CompoundButton { public CheckBox(Context c) : base(c) { } }
  public class AutoCompleteTextView : EditText
  {
    public AutoCompleteTextView(Context c) : base(c) { }
    public ArrayAdapter Adapter { get; set; }
    internal override string Show() => base.Show() + (Device.Focus == this && Adapter?.Count > 0 ? " suggestions=" + Adapter.List : "");
  }
  public class AdapterView : View
  {
    public AdapterView(Context c) : base(c) { }
    public class ItemSelectedEventArgs : EventArgs { public ItemSelectedEventArgs(int position) { Position = position; } public int Position { get; } }
  }
  public class Spinner : AdapterView
  {
    ArrayAdapter a;
    public Spinner(Context c) : base(c) { }
    public ArrayAdapter Adapter { get => a; set { a = value; SelectedItemPosition = a?.Count > 0 ? 0 : -1; } }
    public int SelectedItemPosition { get; private set; } = -1;
    public event EventHandler<ItemSelectedEventArgs> ItemSelected;
    public void SetSelection(int position) { if (position != SelectedItemPosition) ItemSelected?.Invoke(this, new ItemSelectedEventArgs(SelectedItemPosition = position)); }
    internal override int Want => 48;
    internal override string Show() => $" selected={Device.Q(SelectedItemPosition < 0 ? "" : a.GetItem(SelectedItemPosition) + "")} items=" + (a?.List ?? "[]") + Bg;
  }
  public class ImageView : View
  {
    int res;
    public ImageView(Context c) : base(c) { }
    public void SetImageResource(int resId) => res = resId;
    internal override string Show() => " image=" + Device.Name("Drawable", res) + Bg;
  }
  public class ProgressBar : View
  {
    public ProgressBar(Context c) : base(c) { }
    public bool Indeterminate { get; set; }
    internal override string Show() => (Indeterminate ? " busy" : "") + Bg;
  }
  public class FrameLayout : ViewGroup
  {
    public FrameLayout(Context c) : base(c) { }
    protected override void OnMeasure(int w, int h)
    {
      int mw = 0, mh = 0;
      foreach (var c in Shown)
      {
        c.Measure(GetChildMeasureSpec(w, 0, c.LayoutParameters.Width), this is ScrollView ? 0 : GetChildMeasureSpec(h, 0, c.LayoutParameters.Height));
        mw = Math.Max(mw, c.MeasuredWidth); mh = Math.Max(mh, c.MeasuredHeight);
      }
      SetMeasuredDimension(Def(w, mw), Def(h, mh));
    }
    protected override void OnLayout(bool changed, int l, int t, int r, int b)
    {
      foreach (var c in Shown)
      {
        var g = (c.LayoutParameters as LayoutParams)?.Gravity ?? 0;
        int x = (g & GravityFlags.CenterHorizontal) != 0 ? (r - l - c.MeasuredWidth) / 2 : 0, y = (g & GravityFlags.CenterVertical) != 0 ? (b - t - c.MeasuredHeight) / 2 : 0;
        c.Layout(x, y, x + c.MeasuredWidth, y + c.MeasuredHeight);
      }
    }
    public new class LayoutParams : ViewGroup.LayoutParams
    {
      public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
      public GravityFlags Gravity { get; }
    }
  }
  public class ScrollView : FrameLayout { public ScrollView(Context c) : base(c) { } }
  public class LinearLayout : ViewGroup
  {
    public LinearLayout(Context c) : base(c) { }
    protected override void OnMeasure(int w, int h)
    {
      int used = 0, max = 0;
      var mm = MeasureSpec.GetMode(h);
      foreach (var c in Shown)
      {
        c.Measure(GetChildMeasureSpec(w, 0, c.LayoutParameters.Width), GetChildMeasureSpec(MeasureSpec.MakeMeasureSpec(Math.Max(0, MeasureSpec.GetSize(h) - used), mm == MeasureSpecMode.Exactly ? MeasureSpecMode.AtMost : mm), 0, c.LayoutParameters.Height));
        used += c.MeasuredHeight;
        max = Math.Max(max, c.MeasuredWidth);
      }
      SetMeasuredDimension(Def(w, max), Def(h, used));
    }
    protected override void OnLayout(bool changed, int l, int t, int r, int b)
    {
      int p = 0;
      foreach (var c in Shown) c.Layout(0, p, c.MeasuredWidth, p += c.MeasuredHeight);
    }
  }
  public class ArrayAdapter
  {
    readonly List<object> items = new();
    string prefix;
    public ArrayAdapter(Context context, int textViewResourceId) { }
    List<object> Shown => string.IsNullOrEmpty(prefix) ? items : items.Where(i => (i + "").ToLowerInvariant().Split(' ').Prepend((i + "").ToLowerInvariant()).Any(w => w.StartsWith(prefix))).ToList();
    public int Count => Shown.Count;
    public object GetItem(int position) => Shown[position];
    public void NotifyDataSetChanged() { }
    internal string List => "[" + string.Join("|", Shown) + "]";
    public void AddAll(ICollection collection) => items.AddRange(collection.Cast<object>());
    public void Clear() => items.Clear();
    public Filter Filter => new() { F = s => prefix = s?.ToLowerInvariant() };
  }
  public class Filter { internal Action<string> F; public void InvokeFilter(string constraint) => F(constraint); }
}
namespace Android.Webkit
{
  public class WebSettings { public bool JavaScriptEnabled { get; set; } }
  public class WebView : View
  {
    string html = "";
    public WebView(Context c) : base(c) { }
    public WebSettings Settings { get; } = new WebSettings();
    public void LoadData(string data, string mimeType, string encoding) => html = data ?? "";
    internal override string Show()
    {
      var s = Regex.Replace(html, "<(head|style|script)[^>]*>.*?</\\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
      return $" text={Device.Q(Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(s, "<[^>]*>", " ")), "\\s+", " ").Trim())}" + (Regex.Match(html, @"[\s;{]color:\s*([#\w]+)") is { Success: true } c ? " color=" + c.Groups[1].Value : "") + Bg;
    }
  }
}
namespace Android.Media
{
  public enum Stream { Music = 3 }
  public enum ChannelOut { Stereo = 12 }
  public enum Encoding { Pcm16bit = 2 }
  public enum AudioTrackMode { Stream = 1 }
  public class AudioTrack
  {
    public AudioTrack(Stream type, int rate, ChannelOut channels, Encoding format, int bufferSize, AudioTrackMode mode) { }
    public void Play() { }
    public void Release() { }
    public int Write(byte[] data, int offset, int size) { Device.Print($"sound: {size} bytes"); return size; }
  }
}
namespace Android.Hardware
{
  public enum CameraFacing { Back, Front }
  public class Camera
  {
    static readonly Camera[] open = new Camera[2];
    static readonly int[][] sizes = { new[] { 1920, 1080, 1280, 720, 800, 480, 640, 480, 320, 240 }, new[] { 1280, 960, 640, 480, 352, 288, 176, 144 } };
    internal static Camera Previewing;
    internal readonly int Id;
    Parameters p;
    IPreviewCallback cb;
    Camera(int id) { Id = id; p = new Parameters { Cam = id, PreviewSize = new Size(640, 480) }; }
    public static int NumberOfCameras => 2;
    public static void GetCameraInfo(int cameraId, CameraInfo cameraInfo) => cameraInfo.Facing = (CameraFacing)cameraId;
    public static Camera Open(int cameraId)
    {
      if (open[cameraId] != null) throw new Java.Lang.RuntimeException("Fail to connect to camera service");
      return open[cameraId] = new Camera(cameraId);
    }
    public Parameters GetParameters() => new Parameters { Cam = Id, PreviewSize = p.PreviewSize };
    public void SetParameters(Parameters parameters)
    {
      if (!parameters.SupportedPreviewSizes.Any(s => s.Width == parameters.PreviewSize.Width && s.Height == parameters.PreviewSize.Height)) throw new Java.Lang.RuntimeException("setParameters failed");
      p = parameters;
    }
    public void SetPreviewCallback(IPreviewCallback cb) => this.cb = cb;
    public void StartPreview() => Previewing = this;
    public void StopPreview() { if (Previewing == this) Previewing = null; }
    public void Release() { StopPreview(); open[Id] = null; }
    internal Size Preview => p.PreviewSize;
    internal void See(string text)
    {
      int w = p.PreviewSize.Width, h = p.PreviewSize.Height;
      var data = new byte[w * h * 3 / 2];
      Array.Fill(data, (byte)255, 0, w * h);
      Array.Fill(data, (byte)128, w * h, w * h / 2);
      int side = Math.Min(w, h) * 3 / 4, x0 = (w - side) / 2, y0 = (h - side) / 2;
      var m = new ZXing.QrCode.QRCodeWriter().encode(text, ZXing.BarcodeFormat.QR_CODE, side, side);
      for (int y = 0; y < m.Height; y++) for (int x = 0; x < m.Width; x++) if (m[x, y]) data[(y0 + y) * w + x0 + x] = 0;
      cb?.OnPreviewFrame(data, this);
    }
    public class CameraInfo { public CameraFacing Facing { get; set; } }
    public class Size { internal Size(int w, int h) { Width = w; Height = h; } public int Width, Height; }
    public class Parameters
    {
      internal int Cam;
      public Size PreviewSize { get; internal set; }
      public IList<Size> SupportedPreviewSizes => Enumerable.Range(0, sizes[Cam].Length / 2).Select(i => new Size(sizes[Cam][2 * i], sizes[Cam][2 * i + 1])).ToList();
      public void SetPreviewSize(int width, int height) => PreviewSize = new Size(width, height);
    }
    public interface IPreviewCallback { void OnPreviewFrame(byte[] data, Camera camera); }
  }
}

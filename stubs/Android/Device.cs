// Stands in for the phone under Mono.Android: its main loop, activity stack, screen, resources and the commands AndroidHost reads.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Hardware;
using Android.Views;
using Android.Widget;
using Act = Android.App.Activity;
using static Android.Views.View;

namespace Android;

public static class Resource { public static class Id { public const int Content = 0x01020002, Home = 0x0102002c; } }
class LoopContext : SynchronizationContext
{
  public override void Post(SendOrPostCallback d, object state) => Device.Post(() => d(state));
}
public static class Device
{
  internal const string NsA = "http://schemas.android.com/apk/res/android";
  internal static Assembly App;
  internal static string Data;
  internal static bool Tablet, Dirty, Closed;
  internal static int W, H;
  internal static Act Top => Stack.LastOrDefault();
  internal static readonly List<Act> Stack = new();
  internal static View Focus;
  internal static AlertDialog Dialog;
  internal static XElement Manifest;
  static readonly Queue<Action> q = new();
  static readonly Dictionary<(string, string), int> ids = new();
  static readonly Dictionary<(string, int), string> names = new();
  static bool busy;
  static long last;
  static int http;
  static TextWriter so;
  static long Now => Environment.TickCount64;

  public static void Start(Assembly app, bool tablet, string data)
  {
    App = app; Tablet = tablet; Data = data;
    // The app's console lines go to the log (standard error), as on a phone.
    so = Console.Out;
    Console.SetOut(Console.Error);
    Directory.CreateDirectory(data);
    (W, H) = tablet ? (800, 1280) : (360, 640);
    Manifest = XDocument.Load(Res("Properties/AndroidManifest.xml")).Root;
    foreach (var n in app.GetTypes().First(t => t.Name == "Resource" && !t.IsNested).GetNestedTypes())
      foreach (var f in n.GetFields())
        if (f.GetValue(null) is int v) Reg(n.Name, f.Name, v);
    // Awaits on HTTP requests are waited for before a command counts as done.
    ActivitySource.AddActivityListener(new ActivityListener
    {
      ShouldListenTo = s => s.Name == "System.Net.Http",
      Sample = (ref ActivityCreationOptions<ActivityContext> o) => ActivitySamplingResult.AllData,
      ActivityStarted = a => Net(1),
      ActivityStopped = a => Net(-1)
    });
    AppDomain.CurrentDomain.UnhandledException += (s, e) => Crash((Exception)e.ExceptionObject);
    new Thread(Loop) { IsBackground = true }.Start();
    var main = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
    Post(() => Launch(new Intent(Application.Context, main)));
    for (var end = Now + 10000; Now < end && (Top == null || Top.GetType() == main) && !Closed;) Settle();
  }
  static void Reg(string cat, string name, int v) { ids[(cat, name)] = v; names[(cat, v)] = name; }
  static void Net(int d) { lock (q) { http += d; last = Now; } }
  internal static void Print(string line) => so.WriteLine(line);
  internal static void Post(Action a) { lock (q) { q.Enqueue(a); Monitor.Pulse(q); } }
  internal static void Later(Action a, long ms) => System.Threading.Tasks.Task.Delay((int)ms).ContinueWith(_ => Post(a));
  static void Loop()
  {
    SynchronizationContext.SetSynchronizationContext(new LoopContext());
    while (true)
    {
      Action a;
      lock (q) { while (q.Count == 0) Monitor.Wait(q); a = q.Dequeue(); busy = true; }
      try
      {
        a();
        for (int i = 0; Dirty && i < 5; i++)
        {
          Dirty = false;
          foreach (var x in Stack.ToList())
          {
            x.Content.Measure(MeasureSpec.MakeMeasureSpec(W, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(H, MeasureSpecMode.Exactly));
            x.Content.Layout(0, 0, W, H);
          }
        }
      }
      catch (Exception e) { Crash(e); }
      lock (q) { busy = false; last = Now; }
    }
  }
  static void Crash(Exception e)
  {
    while ((e is TargetInvocationException || e is AggregateException) && e.InnerException != null) e = e.InnerException;
    Print($"crash: {e.GetType().Name}: {Esc(e.Message)}");
    Console.Error.WriteLine(e);
    // A crash ends the whole process with exit code 1 after printing the innermost exception.
    Environment.Exit(1);
  }
  // Returns once the loop has had nothing to do for 150 ms and no HTTP request is open (at most 10 s).
  static void Settle()
  {
    for (var end = Now + 10000; Now < end;)
    {
      Thread.Sleep(10);
      lock (q) if (q.Count == 0 && !busy && http == 0 && Now - last >= 150) return;
    }
  }
  static ActivityAttribute Attr(Type t) => t.GetCustomAttribute<ActivityAttribute>();
  internal static void Launch(Intent it)
  {
    if (it.Component == null) { Print($"intent: {it.Action} {it.Data}"); return; }
    var top = Top;
    var old = Attr(it.Component)?.LaunchMode == LaunchMode.SingleTask ? Stack.FirstOrDefault(a => a.GetType() == it.Component) : null;
    top?.MoveTo(2);
    if (old != null)
    {
      // The reused activity is only resumed and keeps its first Intent; the new intent is not
      // handed to it, as Android would do through OnNewIntent.
      old.MoveTo(3);
      foreach (var a in Stack.Skip(Stack.IndexOf(old) + 1).Reverse().ToList()) Kill(a);
      return;
    }
    var act = (Act)Activator.CreateInstance(it.Component);
    act.Intent = it;
    Stack.Add(act);
    Print($"activity: {act.GetType().Name} started");
    act.MoveTo(3);
    if (top != null && Attr(top.GetType())?.NoHistory == true) Kill(top); else top?.MoveTo(1);
  }
  internal static void Finish(Act a)
  {
    int i = Stack.IndexOf(a);
    if (i < 0) return;
    // Only finishing the top activity resumes the one below; finishing another activity removes it
    // without moving the rest.
    if (i == Stack.Count - 1) { a.MoveTo(2); if (i > 0) Stack[i - 1].MoveTo(3); }
    Kill(a);
  }
  static void Kill(Act a)
  {
    a.MoveTo(0);
    Stack.Remove(a);
    Print($"activity: {a.GetType().Name} finished");
    if (Stack.Count == 0) { Dialog = null; Print("app closed"); Closed = true; }
  }
  internal static void Orient(ScreenOrientation o)
  {
    // A turn only swaps width and height and lays the screen out again; the activity is not
    // recreated, as Android does unless the activity handles the configuration change itself.
    if (o == ScreenOrientation.Landscape && W < H || o == ScreenOrientation.Portrait && W > H) { (W, H) = (H, W); Dirty = true; }
  }
  internal static Stream Res(string name) => App.GetManifestResourceStream(name) ?? throw new FileNotFoundException("no resource " + name);
  internal static XElement Xml(string cat, int id) => XDocument.Load(Res($"Resources/{cat.ToLower()}/{Name(cat, id)}.{(cat == "Layout" ? "axml" : "xml")}")).Root;
  internal static string Name(string cat, int id) => names.TryGetValue((cat, id), out var n) ? n : "-";
  internal static int IdOf(string r) => ids[("Id", r.Substring(r.IndexOf('/') + 1))];
  internal static int Color(int id) => (int)Convert.ToUInt32(XDocument.Load(Res("Resources/values/colors.xml")).Root.Elements().First(e => (string)e.Attribute("name") == Name("Color", id)).Value.Substring(1), 16);
  internal static string AndroidId
  {
    get
    {
      var f = Path.Combine(Data, "android_id");
      // The id is 16 random hex characters, made once and kept in the data folder, so it stays the
      // same across runs that use the same folder.
      if (!File.Exists(f)) File.WriteAllText(f, Guid.NewGuid().ToString("N").Substring(0, 16));
      return File.ReadAllText(f);
    }
  }
  internal static string Esc(string s) => (s ?? "").Replace("\r", "").Replace("\n", "\\n");
  internal static string Q(string s) => "\"" + Esc(s) + "\"";

  public static bool Command(string line)
  {
    var p = line.Trim().Split(' ', 2);
    string cmd = p[0], arg = p.Length > 1 ? p[1] : "";
    if (cmd == "quit") return false;
    if (cmd == "wait") Thread.Sleep(int.Parse(arg));
    else if (cmd != "") Post(() => Do(cmd, arg));
    Settle();
    return !Closed;
  }
  static void Do(string cmd, string arg)
  {
    var top = Top;
    var p = arg.Split(' ', 2);
    View v = null;
    if (cmd is "type" or "ime" or "click" or "pick" || cmd == "touch" && arg != "")
    {
      v = ids.TryGetValue(("Id", p[0]), out var id) ? top.FindViewById(id) : null;
      if (v == null) { Print("error: no view " + p[0]); return; }
    }
    int n = p.Length > 1 && int.TryParse(p[1], out var k) ? k : -1;
    switch (cmd)
    {
      case "screen": Screen(); break;
      case "type": SetFocus(v); ((TextView)v).Text = p.Length > 1 ? p[1] : ""; break;
      case "ime": ((TextView)v).Ime(); break;
      case "click": SetFocus(v); v.PerformClick(); break;
      case "pick":
        var ad = (v as Spinner)?.Adapter ?? (v as AutoCompleteTextView)?.Adapter;
        if (n < 0 || n >= ad?.Count) Print("error: no item " + n);
        else if (v is Spinner s) s.SetSelection(n);
        else { SetFocus(v); ((TextView)v).Text = ad.GetItem(n).ToString(); }
        break;
      case "touch":
        for (v ??= Hit(top.Content, W / 2, H / 2); v != null && v.Toucher == null;) v = v.Parent as View;
        if (v == null) Print("error: nothing to touch"); else v.Toucher.OnTouch(v, new MotionEvent());
        break;
      case "menu":
        var item = ids.TryGetValue(("Id", arg), out var mi) ? top.Menu?.Items.Find(i => i.ItemId == mi) : null;
        if (item == null) Print("error: no menu item " + arg); else top.OnOptionsItemSelected(item);
        break;
      case "home":
        if (top.Bar?.Up == true) top.OnOptionsItemSelected(new MenuItem { ItemId = Resource.Id.Home }); else Print("error: no up button");
        break;
      // Back does nothing while a dialog is open; only ok closes it.
      case "back": if (Dialog == null) top.OnBackPressed(); break;
      case "ok": if (Dialog == null) Print("error: no dialog"); else Dialog.Ok(); break;
      case "scan": if (Camera.Previewing == null) Print("error: no camera previewing"); else Camera.Previewing.See(arg); break;
      default: Print("error: unknown command " + cmd); break;
    }
  }
  static void SetFocus(View v)
  {
    if (Focus == v || !(v is EditText)) return;
    var o = Focus;
    Focus = v;
    o?.Focus(false);
    v.Focus(true);
  }
  static View Hit(View v, int x, int y)
  {
    if (v.Visibility != ViewStates.Visible || x < v.Left || y < v.Top || x >= v.Right || y >= v.Bottom) return null;
    if (v is ViewGroup g) for (int i = g.ChildCount - 1; i >= 0; i--) if (Hit(g.GetChildAt(i), x - v.Left, y - v.Top) is View h) return h;
    return v;
  }
  static void Screen()
  {
    var a = Top;
    var m = a.Menu?.Items.Select(i => Name("Id", i.ItemId)).ToList();
    Print($"== {a.GetType().Name}  {W}x{H}  up:{(a.Bar?.Up == true ? "yes" : "no")}  menu: {(m?.Count > 0 ? string.Join(" ", m) : "-")}");
    for (int i = 0; i < a.Content.ChildCount; i++) Walk(a.Content.GetChildAt(i));
    if (Dialog != null) Print($"  dialog title={Q(Dialog.Title)} message={Q(Dialog.Message)} button={Q(Dialog.Button)}");
    if (Camera.Previewing is Camera c) Print($"  camera {c.Id} {(c.Id == 0 ? "back" : "front")} preview={c.Preview.Width}x{c.Preview.Height}");
  }
  static void Walk(View v)
  {
    if (v.Visibility != ViewStates.Visible) return;
    if (v.Show() is string d) Print($"  {Name("Id", v.Id)} {v.GetType().Name}{d}");
    if (v is ViewGroup g) for (int i = 0; i < g.ChildCount; i++) Walk(g.GetChildAt(i));
  }
}

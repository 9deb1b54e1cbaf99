// Stands in for MvvmCross's Android data binding as the app's layouts use it: local:MvxBind on inflated views ("Target Source.Path[, Converter=Name]; ..."), views kept up to date from the view model and text, check and spinner changes written back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Android.Graphics;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using MvvmCross.Core.Views;
using MvvmCross.Platform.Converters;

namespace MvvmCross.Binding.BindingContext
{
  public static class MvxBinder
  {
    static readonly ConditionalWeakTable<View, List<object>> spinnerItems = new ConditionalWeakTable<View, List<object>>();
    // Inflates, noting the views that carry local:MvxBind, then binds them to the owner's view model.
    public static T Inflating<T>(IMvxView owner, Func<T> inflate)
    {
      var found = new List<(View, string)>();
      var hook = LayoutInflater.ViewInflated;
      LayoutInflater.ViewInflated = (v, a) =>
      {
        hook?.Invoke(v, a);
        var b = a.GetAttributeValue("http://schemas.android.com/apk/res-auto", "MvxBind");
        if (b != null) found.Add((v, b));
      };
      T view;
      try { view = inflate(); }
      finally { LayoutInflater.ViewInflated = hook; }
      foreach (var (v, b) in found)
        foreach (var d in b.Split(';').Select(d => d.Trim()).Where(d => d != ""))
          Bind(owner.ViewModel, owner.GetType().Assembly, v, d);
      return view;
    }
    static void Bind(object vm, Assembly app, View v, string description)
    {
      int space = description.IndexOf(' ');
      var target = description.Substring(0, space);
      var parts = description.Substring(space + 1).Split(',').Select(p => p.Trim()).ToArray();
      var path = Regex.Matches(parts[0], @"\[([^\]]*)\]|[^.\[]+").Cast<Match>().ToList();
      var converter = parts.Skip(1).Select(p => p.Substring(10) + "Converter")
        .Select(n => (IMvxValueConverter)Activator.CreateInstance(app.GetTypes().First(t => t.Name == n))).FirstOrDefault();
      object Get()
      {
        object o = vm;
        foreach (var m in path)
          if (o != null)
            o = m.Groups[1].Success ? o.GetType().GetProperty("Item", new[] { typeof(string) }).GetValue(o, new object[] { m.Groups[1].Value })
              : o.GetType().GetProperty(m.Value).GetValue(o);
        return o == null || converter == null ? o : converter.Convert(o, typeof(object), null, CultureInfo.CurrentUICulture);
      }
      void Set(object value)
      {
        var p = vm.GetType().GetProperty(path[0].Value);
        // Writes the view's value straight to the first property of the path and never calls the
        // converter's ConvertBack, whereas MvvmCross sets the last property of the full path,
        // passing the value through ConvertBack.
        if (!Equals(p.GetValue(vm), value)) p.SetValue(vm, value);
      }
      List<object> Items() => spinnerItems.TryGetValue(v, out var l) ? l : new List<object>();
      Action update = null;
      switch (target)
      {
        case "Text":
          var tv = (TextView)v;
          update = () => { var s = Get()?.ToString() ?? ""; if (tv.Text != s) tv.Text = s; };
          if (v is EditText) tv.TextChanged += (s, e) => { if ((Get()?.ToString() ?? "") != tv.Text) Set(tv.Text); };
          break;
        case "Checked":
          var cb = (CompoundButton)v;
          update = () => cb.Checked = (bool)Get();
          cb.CheckedChange += (s, e) => Set(cb.Checked);
          break;
        case "Visible":
          update = () => v.Visibility = Get() is true ? ViewStates.Visible : ViewStates.Gone;
          break;
        case "DrawableId":
          update = () => { if (Get() is int id) ((ImageView)v).SetImageResource(id); };
          break;
        case "BackgroundColor":
          update = () => { if (Get() is Color c) v.SetBackgroundColor(c); };
          break;
        case "Click":
          v.Click += (s, e) => { if (Get() is ICommand c && c.CanExecute(null)) c.Execute(null); };
          break;
        case "ItemsSource":
          var sp = (Spinner)v;
          update = () =>
          {
            var items = ((IEnumerable)Get())?.Cast<object>().ToList() ?? new List<object>();
            spinnerItems.AddOrUpdate(v, items);
            var adapter = new ArrayAdapter(v.Context, 0);
            adapter.AddAll(items.Select(i => (i.GetType().GetProperty("Name")?.GetValue(i) ?? i).ToString()).ToList());
            sp.Adapter = adapter;
          };
          break;
        case "SelectedItem":
          var spinner = (Spinner)v;
          update = () => { int i = Items().IndexOf(Get()); if (i >= 0 && spinner.SelectedItemPosition != i) spinner.SetSelection(i); };
          spinner.ItemSelected += (s, e) => { if (e.Position >= 0 && e.Position < Items().Count) Set(Items()[e.Position]); };
          break;
      }
      if (update == null) return;
      var first = path[0].Groups[1].Success ? "Item[]" : path[0].Value;
      if (vm is INotifyPropertyChanged npc)
        npc.PropertyChanged += (s, e) => { if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == first) update(); };
      update();
    }
  }
}
namespace MvvmCross.Binding.Droid.BindingContext
{
  using MvvmCross.Binding.BindingContext;
  public static class MvxBindingInflateExtensions
  {
    public static View BindingInflate(this IMvxView owner, int resourceId, ViewGroup viewGroup) =>
      MvxBinder.Inflating(owner, () => ((Fragment)owner).Activity.LayoutInflater.Inflate(resourceId, viewGroup));
  }
}

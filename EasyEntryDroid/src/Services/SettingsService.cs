/*
 * Stores settings as strings in Android's default shared preferences. Writes accumulate in one
 * editor and reach storage only when Save commits them. Every access is serialised on a lock.
 */
namespace EasyEntry.Droid.Services
{
  using Android.App;
  using Android.Preferences;

  using Core.Services;

  public class SettingsService :
    BaseSettingsService
  {
    /// <summary>
    /// Static, so all instances share one preferences object and one editor; each construction
    /// replaces both.
    /// </summary>
    private static Android.Content.ISharedPreferences SharedPreferences
    {
      get;
      set;
    }

    private static Android.Content.ISharedPreferencesEditor SharedPreferencesEditor
    {
      get;
      set;
    }

    readonly object m_Locker = new object();

    public SettingsService()
    {
      SharedPreferences = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
      SharedPreferencesEditor = SharedPreferences.Edit();
    }

    public override void Save()
    {
      lock (m_Locker)
      {
        SharedPreferencesEditor.Commit();
      }
    }

    protected override string GetValue(string key)
    {
      lock (m_Locker)
      {
        // Reads the committed preferences, so a value put since the last Save is not visible here
        // until Save runs.
        return SharedPreferences.GetString(key, null);
      }
    }

    protected override void AddOrUpdateValue(string key, string value)
    {
      lock (m_Locker)
      {
        // Null values are ignored, so passing null leaves any stored value in place.
        if (value != null)
        {
          SharedPreferencesEditor.PutString(key, value);
        }
      }
    }
  }
}

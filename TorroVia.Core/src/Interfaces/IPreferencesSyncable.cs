namespace TorroVia.Core.Interfaces
{
    public interface IPreferencesSyncable
    {
        bool IsPreferencesSyncEnabled();
        bool DisablePreferencesSync();
    }
}

/// <summary>
/// Registers every prefab of the app's own (its pages, bars and rows) in the stand-in Resources, as Unity finds
/// them in the app's Resources folder; the start does this before the scene wakes.
/// </summary>
public static class AppPrefabs
{
    public static void Register()
    {
        CommonPrefabs.Register();
        AccountPrefabs.Register();
        HomePrefabs.Register();
        OrgPrefabs.Register();
        ActivityPrefabs.Register();
        PayPrefabs.Register();
        MinePrefabs.Register();
        NewsPrefabs.Register();
        SettingsPrefabs.Register();
    }
}

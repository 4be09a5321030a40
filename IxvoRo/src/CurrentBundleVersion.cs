/// <summary>
/// The application's bundle version, kept by the build.
/// </summary>
public static class CurrentBundleVersion
{
    public static readonly string version = "1.0.0";
}

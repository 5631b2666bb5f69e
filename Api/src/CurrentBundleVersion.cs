/// <summary>
/// Designates the version we build the code into.
/// </summary>
public static class CurrentBundleVersion
{
    /// <summary>
    /// Version string, fixed at type initialization since the field is readonly.
    /// </summary>
    public static readonly string version = "1.0";
}

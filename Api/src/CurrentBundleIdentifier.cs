/// <summary>
/// Designates the bundle identifier of the code we are building.
/// </summary>
public static class CurrentBundleIdentifier
{
    /// <summary>
    /// Set once when the class is first used; readonly prevents reassignment.
    /// </summary>
    public static readonly string identifier = "com.valdefen.wildwestslots";
}

/// <summary>
/// Holds one public, non-readonly static string, seriKey, which any code can read or reassign.
/// </summary>
public static class HelperKey
{
    public static string seriKey = "YOUR_SERIAL_KEY";
}

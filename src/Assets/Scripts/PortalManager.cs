// the store this build is published on, and the build's identity
public static class PortalManager
{
    public static PortalNames MyPortal = PortalNames.Play;
    public static string BundleIdentifier = "com.galvelio.makeup";
    public static string BundleVersion = "1.0";
}

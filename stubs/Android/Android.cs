// Plain stand-in for the Android device and Xamarin.Forms' Android platform, which need an
// Android workload this machine lacks: only what the Android head calls.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        // The stand-in has no resource ids to update.
        public static void UpdateIdValues() { }
    }
}

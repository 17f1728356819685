// Stand-in for the maker's UI control library: the message box enums. Written from its callers in src/.
namespace MetroIntelGenericUIFramework.Common
{
    public enum GfxMessageBoxImage
    {
        Error,
        Warning,
        Information
    }

    public enum GfxMessageBoxButton
    {
        OK,
        YesNo
    }

    public enum GfxMessageBoxResult
    {
        OK,
        Yes,
        No
    }
}

namespace GfxUIMetro.Display
{
    /// <summary>
    /// Request values of the display models' IsServiceReq: none, read, or write (which also marks a
    /// pending change for the Apply button).
    /// </summary>
    public static class GfxService
    {
        public const uint NO_SERVICE = 0;
        public const uint GET_SERVICE = gfxFunc.GET_REQUEST;
        public const uint SERVICE_ONLY = gfxFunc.SET_REQUEST;
    }

    public static class CStates
    {
        public enum EnumService : uint
        {
            Service_Enable = GfxService.SERVICE_ONLY
        }
    }

    /// <summary>
    /// Window messages that tell the driver's companion dialog about a change.
    /// </summary>
    public static class GUIConstants
    {
        public const int WM_CUI_AVAILABLE_MODES_MSG = 0x8001;
        public const int WP_MESSAGE = 1;
    }

    /// <summary>
    /// The colour channel the sliders edit, as the RGB selector lists them.
    /// </summary>
    public enum EnumUIColorIndex
    {
        All,
        Red,
        Green,
        Blue
    }

    /// <summary>
    /// Positions of the channels in a colour feature's I32CurrentValues.
    /// </summary>
    public enum EnumColorChannelIndex
    {
        Red,
        Green,
        Blue
    }
}

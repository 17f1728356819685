namespace GfxUIMetro
{
    public partial class gfxFunc
    {
        private void ServiceMedia(object aService)
        {
        }
    }
}

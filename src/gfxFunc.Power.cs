namespace GfxUIMetro
{
    public partial class gfxFunc
    {
        private void ServicePower(object aService)
        {
        }
    }
}

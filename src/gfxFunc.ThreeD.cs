namespace GfxUIMetro
{
    public partial class gfxFunc
    {
        private void ServiceThreeD(object aService)
        {
        }
    }
}

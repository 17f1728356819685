namespace GfxUIMetro
{
    public partial class gfxFunc
    {
        private void ServiceInformation(object aService)
        {
        }

        private void ServiceHotKeys(object aService)
        {
        }
    }
}

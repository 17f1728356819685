namespace GfxUIMetro
{
    public partial class gfxFunc
    {
        private void ServiceDisplay(object aService)
        {
        }

        private void ServiceRotationScaling(object aService)
        {
        }

        private void ServiceAdvancedDisplay(object aService)
        {
        }

        private void ServiceAudio(object aService)
        {
        }
    }
}

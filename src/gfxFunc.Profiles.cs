namespace GfxUIMetro
{
    public partial class gfxFunc
    {
        private void ServiceProfiles(object aService)
        {
        }

        private void ServiceProfilesList(object aService)
        {
        }
    }
}

using ServiceLibrary;

namespace GfxUIMetro
{
    public partial class gfxFunc
    {
        /// <summary>
        /// A get fills the media settings from the driver; a set writes the part that curService
        /// names (all of them for AllMedia).
        /// </summary>
        private void ServiceMedia(object aService)
        {
            CMediaSettings media = (CMediaSettings)aService;
            if (GET_REQUEST == media.IsServiceReq)
            {
                media.GetAllMediaInfo();
            }
            else if (SET_REQUEST == media.IsServiceReq)
            {
                SrvMediaData driverMedia = Adapter.Media;
                bool all = CMediaSettings.Service.AllMedia == media.curService;
                if (all || CMediaSettings.Service.Color == media.curService)
                {
                    driverMedia.cColor = (SrvMediaData.videoColor)media.cColor.Clone();
                }
                if (all || CMediaSettings.Service.Quality == media.curService)
                {
                    driverMedia.cQuality = (SrvMediaData.videoQuality)media.cQuality.Clone();
                }
                if (all || CMediaSettings.Service.Scaling == media.curService)
                {
                    driverMedia.cScaling = (SrvMediaData.videoScaling)media.cScaling.Clone();
                }
                if (all || CMediaSettings.Service.Gamut == media.curService)
                {
                    driverMedia.cGamut = (SrvMediaData.videoGamut)media.cGamut.Clone();
                }
            }
        }

        /// <summary>
        /// Fills the given CMediaSettings with the driver's media settings, whose bSupported flags
        /// tell which features the driver offers; true when it offers any.
        /// </summary>
        public bool IsMediaFeatureSupported(ref object mediaObject)
        {
            return ((CMediaSettings)mediaObject).GetAllMediaInfo();
        }
    }
}

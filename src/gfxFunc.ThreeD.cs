using System;
using System.Collections.Generic;
using Microsoft.Win32;
using ServiceLibrary;

namespace GfxUIMetro
{
    public partial class gfxFunc
    {
        /// <summary>
        /// A set writes the 3D values to the driver and keeps a custom anisotropic level in the
        /// 3D page's registry key; a get reads the values back.
        /// </summary>
        private void ServiceThreeD(object aService)
        {
            ThreeDSettings d = (ThreeDSettings)aService;
            Dictionary<string, uint> val = Adapter.Registry[Settings.CclSettingType.eD3D];
            if (d.IsServiceReq == SET_REQUEST)
            {
                val["Basic"] = d.I32BasicVal;
                val["VertexProcessing"] = d.I32VertexProcessingVal;
                val["TextureQuality"] = d.I32TextureQualityVal;
                val["Anisotropic"] = d.I32AnisotropicVal;
                val["VSync"] = d.I32VSyncVal;
                val["AIL"] = d.I32AILVal;
                if (d.I32AnisotropicVal != 0)
                {
                    using (RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Intel\\Display\\igfxcui\\3D"))
                    {
                        key.SetValue("CustomAnisotropicFiltering", BitConverter.GetBytes(d.I32AnisotropicVal), RegistryValueKind.Binary);
                    }
                }
            }
            else if (d.IsServiceReq == GET_REQUEST)
            {
                d.I32BasicVal = val["Basic"];
                d.I32VertexProcessingVal = val["VertexProcessing"];
                d.I32TextureQualityVal = val["TextureQuality"];
                d.I32AnisotropicVal = val["Anisotropic"];
                d.I32VSyncVal = val["VSync"];
                d.I32AILVal = val["AIL"];
            }
        }
    }
}

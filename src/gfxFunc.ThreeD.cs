/*
 * Serves the 3D settings model. A set copies its six values into the adapter's D3D dictionary
 * under fixed names, and a get copies them back. A nonzero anisotropic value is also stored as
 * bytes under the current user's 3D key. Requests other than get or set do nothing.
 */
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
            ThreeDSettings settings = (ThreeDSettings)aService;
            // A get throws KeyNotFoundException if any of the six names is missing from this
            // dictionary.
            Dictionary<string, uint> val = Adapter.Registry[Settings.CclSettingType.eD3D];
            if (settings.IsServiceReq == SET_REQUEST)
            {
                val["Basic"] = settings.I32BasicVal;
                val["VertexProcessing"] = settings.I32VertexProcessingVal;
                val["TextureQuality"] = settings.I32TextureQualityVal;
                val["Anisotropic"] = settings.I32AnisotropicVal;
                val["VSync"] = settings.I32VSyncVal;
                val["AIL"] = settings.I32AILVal;
                // Zero is not written, so the stored custom level keeps the last nonzero value
                // set.
                if (settings.I32AnisotropicVal != 0)
                {
                    // CreateSubKey opens the key, creating it when absent, and using closes the
                    // handle after the write.
                    using (RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Intel\\Display\\igfxcui\\3D"))
                    {
                        // BitConverter gives the value's bytes in machine order, so on
                        // little-endian hardware 16 is stored as 10 00 00 00.
                        key.SetValue("CustomAnisotropicFiltering", BitConverter.GetBytes(settings.I32AnisotropicVal), RegistryValueKind.Binary);
                    }
                }
            }
            else if (settings.IsServiceReq == GET_REQUEST)
            {
                settings.I32BasicVal = val["Basic"];
                settings.I32VertexProcessingVal = val["VertexProcessing"];
                settings.I32TextureQualityVal = val["TextureQuality"];
                settings.I32AnisotropicVal = val["Anisotropic"];
                settings.I32VSyncVal = val["VSync"];
                settings.I32AILVal = val["AIL"];
            }
        }
    }
}

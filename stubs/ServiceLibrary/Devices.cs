// Stand-in for the driver's service library: display devices, EDID blocks, rotation and the adapter's identity. Written from its callers in src/.
using System;
using System.Linq;

namespace ServiceLibrary
{
    /// <summary>
    /// A display device, or a set of them, as bits: CRT bits 0-5, TV bits 6-11, external flat
    /// panels (DFP: HDMI, DVI, DisplayPort) bits 12-17, built-in panels (LFP) bits 18-23.
    /// </summary>
    public class CDevice : ICloneable
    {
        public uint U32DeviceID;

        public CDevice()
        {
        }

        public CDevice(uint deviceId)
        {
            U32DeviceID = deviceId;
        }

        public bool IsCRT() { return (U32DeviceID & 0x00003F) != 0; }
        public bool IsTV() { return (U32DeviceID & 0x000FC0) != 0; }
        public bool IsDFP() { return (U32DeviceID & 0x03F000) != 0; }
        public bool IsLFP() { return (U32DeviceID & 0xFC0000) != 0; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>Reads a display's EDID, one 128-byte block at a time.</summary>
    public class CEDID
    {
        /// <summary>The fields of an EDID 1.x block in their order (extension blocks are split the same way).</summary>
        public class CEDID_V1
        {
            public byte[] byEDID_Header = new byte[8];
            public byte[] byEDID_ProductInfo = new byte[10];
            public byte[] byEDID_EDIDVersion = new byte[2];
            public byte[] byEDID_BasicParams = new byte[5];
            public byte[] byEDID_ColorChars = new byte[10];
            public byte[] byEDID_EstablishedRates = new byte[3];
            public byte[] byEDID_StandardRates = new byte[16];
            public byte[] byEDID_DetailedRates = new byte[72];
            public byte byEDID_ExtensionFlag;
            public byte byEDID_Checksum;
        }

        public class CEDID_V1_Block
        {
            public CDevice DsiplayDev = new CDevice();
            public uint U32EDIDBlock;
            public CEDID_V1 EdidBlock = new CEDID_V1();

            public void Clear()
            {
                DsiplayDev = new CDevice();
                U32EDIDBlock = 0;
                EdidBlock = new CEDID_V1();
            }
        }

        public bool GetEDIDBlock(ref CEDID_V1_Block block)
        {
            AdapterDisplay display = Adapter.Find(block.DsiplayDev.U32DeviceID);
            int at = (int)block.U32EDIDBlock * 128;
            if (display == null || at >= display.Edid.Length)
            {
                return false;
            }
            CEDID_V1 e = block.EdidBlock;
            foreach (byte[] part in new[] { e.byEDID_Header, e.byEDID_ProductInfo, e.byEDID_EDIDVersion, e.byEDID_BasicParams, e.byEDID_ColorChars,
                e.byEDID_EstablishedRates, e.byEDID_StandardRates, e.byEDID_DetailedRates })
            {
                Array.Copy(display.Edid, at, part, 0, part.Length);
                at += part.Length;
            }
            e.byEDID_ExtensionFlag = display.Edid[at];
            e.byEDID_Checksum = display.Edid[at + 1];
            return true;
        }
    }

    public static class CRotationInterface
    {
        public class ROTINFO
        {
            public uint DisplayDev;
            public ushort DevRotation, HzRes, VtRes;
            /// <summary>Rotations offered: 8 = 0, 1 = 90, 2 = 180, 4 = 270 degrees.</summary>
            public ushort DevRotVisibility;
        }

        public class ROTCAPS
        {
            public ROTINFO[] rotInfo = { new ROTINFO(), new ROTINFO(), new ROTINFO() };
            public CDisplayConfig.COpMode OpMode = new CDisplayConfig.COpMode();
            public int numDevices;
            public bool bUseGivenSettings, bIs90270RotationSupported, bIsDDCRotationSupported;
        }

        /// <summary>
        /// Rotations each given display offers; in clone or collage the displays turn together, so
        /// each gets the rotations all of them offer.
        /// </summary>
        public static bool GetRotationCapability(ref ROTCAPS caps)
        {
            ROTINFO[] given = caps.rotInfo.Take(caps.numDevices).ToArray();
            foreach (ROTINFO info in given)
            {
                AdapterDisplay display = Adapter.Find(info.DisplayDev);
                info.DevRotVisibility = display == null ? (ushort)0 : display.RotationCaps;
            }
            if (caps.OpMode.IsCloneOrCollage)
            {
                ushort common = (ushort)given.Aggregate(0xF, (all, info) => all & info.DevRotVisibility);
                foreach (ROTINFO info in given)
                {
                    info.DevRotVisibility = common;
                }
            }
            caps.bIs90270RotationSupported = given.Length > 0 && given.All(i => (i.DevRotVisibility & 5) == 5);
            caps.bIsDDCRotationSupported = false;
            return given.Length > 0;
        }

        /// <summary>Rotations the hotkeys can set: those of the primary display.</summary>
        public static uint GetHotkeyRotationCapability()
        {
            AdapterDisplay primary = Adapter.Find(Adapter.Topology.PathInfo[0].TargetDevice.U32DeviceID);
            return primary == null ? 0u : primary.RotationCaps;
        }
    }

    /// <summary>A DisplayPort multi-stream topology (the simulated adapter reports none).</summary>
    public class DPTopology
    {
    }

    public enum GRAPHICS_FAMILY
    {
        CHERRYTRAIL = 2
    }

    public struct GRAPHICS_FAMILY_NAME
    {
        public GRAPHICS_FAMILY eFamilyName;
    }

    /// <summary>The adapter's identity and the versions of the graphics interfaces its driver offers.</summary>
    public class AdapterIdentity
    {
        public string Name, VendorID, DeviceID, RevisionID, VBIOSVersion, OEMVersion, DirectXVersion, DirectXSupportedVersion, ShaderVersion, OpenGLVersion, OpenCLVersion;
        public bool bGOP;
    }

    /// <summary>SDVO encoder facts; a flag bit marks each valid field.</summary>
    public class SDVO_ENCODER_DATA
    {
        public uint u32Flags1, u32VendorID1, u32DeviceID1, u32DeviceRevID1, u32DeviceSDVOVersionMajor1, u32DeviceSDVOVersionMinor1, u32SDVOFirmwareRev1;
        public uint u32Flags2, u32VendorID2, u32DeviceID2, u32DeviceRevID2, u32DeviceSDVOVersionMajor2, u32DeviceSDVOVersionMinor2, u32SDVOFirmwareRev2;
        public ulong u64SDVOFirmwareSignature1, u64SDVOFirmwareSignature2;
    }
}

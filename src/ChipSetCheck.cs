/*
 * Reads the display driver's graphics family once and exposes it as a cached chipset ID.
 */
namespace GfxUIMetro
{
    public static class ChipSetCheck
    {
        public static ulong UlChipsetID
        {
            get { return _UlChipsetID; }
        }

        private static ulong GetChipsetID()
        {
            ulong chipsetId = 0;
            ServiceLibrary.GRAPHICS_FAMILY_NAME familyName = new ServiceLibrary.GRAPHICS_FAMILY_NAME();
            bool isSuccess = ServiceLibrary.Settings.GetDisplayDriverInformation(ref familyName);
            if (!isSuccess)
            {
                // A failed driver query is reported as chipset ID 0.
                chipsetId = 0;
            }
            else
            {
                chipsetId = (ulong)(int)familyName.eFamilyName;
            }
            return chipsetId;
        }

        /// <summary>
        /// The driver is queried during static initialization, so every later read of UlChipsetID
        /// returns the same value.
        /// </summary>
        private static ulong _UlChipsetID = GetChipsetID();
    }
}

/*
 * Serves power requests from the battery and plugged-in settings models by copying between the
 * model's PowerInfo and the adapter's matching PowerInfo. The model's curService picks the plan
 * alone or the feature switches with the DPST level, and IsServiceReq picks the direction. Any
 * other request or service changes nothing.
 */
namespace GfxUIMetro
{
    public partial class gfxFunc
    {
        /// <summary>
        /// Serves powerSettingsDC from the driver's battery settings and powerSettingsAC from its
        /// plugged-in ones; curService names the part: the plan, or the features with the DPST level.
        /// </summary>
        private void ServicePower(object aService)
        {
            CPower power = (CPower)aService;
            // The reference comparison means only the powerSettingsDC instance reaches the battery
            // values, and any other model gets the AC values.
            ServiceLibrary.PowerInfo driver = aService == m_builder.powerSettingsDC ? ServiceLibrary.Adapter.PowerDC : ServiceLibrary.Adapter.PowerAC;
            // info keeps the model's old PowerInfo object, so the feature get below can still read
            // the plan the model held after power.powerInfo is replaced.
            ServiceLibrary.PowerInfo info = power.powerInfo;
            if (CPower.Service.PowerPlan == power.curService)
            {
                if (GET_REQUEST == power.IsServiceReq)
                {
                    info.PowerPlan = driver.PowerPlan;
                }
                else if (SET_REQUEST == power.IsServiceReq)
                {
                    driver.PowerPlan = info.PowerPlan;
                }
            }
            else if (CPower.Service.PowerFeature == power.curService)
            {
                if (GET_REQUEST == power.IsServiceReq)
                {
                    // The model receives the result of Clone, not the driver's object, and then
                    // gets back its own plan, so a feature get leaves the model's plan as it was.
                    power.powerInfo = (ServiceLibrary.PowerInfo)driver.Clone();
                    power.powerInfo.PowerPlan = info.PowerPlan;
                }
                else if (SET_REQUEST == power.IsServiceReq)
                {
                    // A feature set copies only the five enable switches and the DPST level, and
                    // the driver's plan is left to the plan service.
                    driver.ADB.bEnabled = info.ADB.bEnabled;
                    driver.DRRS.bEnabled = info.DRRS.bEnabled;
                    driver.PSR.bEnabled = info.PSR.bEnabled;
                    driver.DPST.bEnabled = info.DPST.bEnabled;
                    driver.DFPS.bEnabled = info.DFPS.bEnabled;
                    driver.DPSTLevel = info.DPSTLevel;
                }
            }
        }
    }
}

/*
 * Builds the display part of the shared profilesData request and runs the save, new and rename
 * profile flows for the display page. ValidateAndCreateNewDisplayProfile picks a name from the
 * combo selection or a name dialog, then ValidateAndSaveDisplayPrfNameCases sorts it into error,
 * overwrite or create. SaveDisplayProfileData or CreateNewDisplayProfile then writes the header
 * fields, the system configuration, per-slot color clones from backupColorData and TV parameters
 * into profilesData. ValidateAndRenameDisplayProfile follows the same pattern, and
 * RenameDisplayProfile writes only names and header fields. At close,
 * DetectDisplayProfileChangesDuringAppClose uses bIsValueChanged and
 * CompareProfileDataWithCurrentData to offer a save. All of these share the builder's
 * profilesData, LastAppliedDisplayProfileName and SelectedProfileIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GfxUIMetro;
using System.Windows.Markup;
using System.Windows.Interop;
using MetroIntelGenericUIFramework.UserControls;
using MetroIntelGenericUIFramework.Common;
using GfxUIMetro.CustomControls;
using ServiceLibrary;
using ServiceLibrary.RSParam;

namespace GfxUIMetro.Display
{
    public partial class DisplayMainPage : GfxUIMetro.MainPage, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Using wndParent build CProfilesData object, which will be later used to build the complete .GfxProfiles file.
        /// </summary>
        /// <param name="ProfileName">User generated profile name</param>
        private void SaveDisplayProfileData(string ProfileName)
        {
            // With no parent window nothing is written and the method returns quietly, so
            // profilesData keeps whatever an earlier request left in it.
            if (this.wndParent != null)
            {
                // Any exception is only written to the console and then swallowed. In that case
                // profilesData may hold some header fields from this call and older data in the
                // rest.
                try
                {
                    // The header marks this request as a DISPLAY SAVE. CreateNewDisplayProfile and
                    // RenameDisplayProfile fill the same header fields but set NEW and RENAME as
                    // the operation.
                    this.wndParent.m_gfxFunc.m_builder.profilesData.uiProfileCategory = (uint)ServiceLibrary.ProfilesConstants.enUiProfileCategories.DISPLAY;
                    this.wndParent.m_gfxFunc.m_builder.profilesData.uiProfileOps = (uint)ServiceLibrary.ProfilesConstants.enUiProfileActions.SAVE;
                    this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.uiProfilePreference = (uint)ServiceLibrary.ProfilesConstants.enBitMaskProfilePrefernece.DEFAULT;
                    // The profile name is stored exactly as passed in, with no case adjustment.
                    // Callers pass either the combo selection or the stored spelling found by the
                    // case-inversion lookup.
                    this.wndParent.m_gfxFunc.m_builder.profilesData.profileName = ProfileName;
                    this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.uiVersion = (uint)(ProfilesConstants.enCTcCfgCurUsrProfileCfgVersion.G4_USR_PROFILE_CFG_VERSION1);
                    this.wndParent.m_gfxFunc.m_builder.profilesData.bValidProfilesOnly = false;

                    // sysConfig is passed by ref so GetConfiguration can fill it in place. The TV
                    // loop below reads DispCfg and DisplayDev from this result, so this call must
                    // come before that loop.
                    ServiceLibrary.CDisplayConfig displayConfig = new ServiceLibrary.CDisplayConfig();
                    displayConfig.GetConfiguration(ref this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.sysConfig);

                    // Only slots with a device and a non-zero device ID get a fresh clone from the
                    // backup. Other slots, with no display, are saved empty (null).
                    for (int nIndex = 0; nIndex < Utils.NUMDISPLAYS; nIndex++)
                    {
                        // Each slot is cleared first. A slot whose display is gone therefore
                        // cannot keep a color entry left by an earlier request.
                        this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.colorData[nIndex] = null;
                        if (((CColorData)this.backupColorData).colors[nIndex].device != null && ((CColorData)this.backupColorData).colors[nIndex].device.U32DeviceID != 0)
                        {
                            // The backup entry is cloned, so later changes to the profile copy,
                            // such as the selectedColor overwrite below, do not reach
                            // backupColorData.
                            this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.colorData[nIndex] = (CColor)((CColorData)this.backupColorData).colors[nIndex].Clone();
                        } 
                    }

                    // The second pass runs after every slot is either null or a fresh clone. It
                    // replaces selectedColor with the builder's current value and adds TV data for
                    // TV outputs.
                    for (uint ucCounter = 0; ucCounter < Utils.NUMDISPLAYS; ucCounter++)
                    {
                        // Slots left null above are skipped, so selectedColor is only copied for
                        // slots that have a device.
                        if (this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.colorData[ucCounter] != null)
                        {
                            this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.colorData[ucCounter].selectedColor =
                                    this.wndParent.m_gfxFunc.m_builder.DisplaySettings.colorData.colors[ucCounter].selectedColor;
                        }
                        //Save CVideoParameter into profilesData
                        if (this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.sysConfig.DispCfg[ucCounter].DisplayDev != null &&
                             this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.sysConfig.DispCfg[ucCounter].DisplayDev.IsTV())
                        {
                            // The device ID is set on the request so GetVideoParameter queries the
                            // TV in this slot.
                            ServiceLibrary.TVParam.CVideoParameter videoParameter = new ServiceLibrary.TVParam.CVideoParameter();
                            videoParameter.curDevice.U32DeviceID = this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.sysConfig.DispCfg[ucCounter].DisplayDev.U32DeviceID;
                            // When GetVideoParameter returns false, the TV fields keep the values
                            // that GetConfiguration put there.
                            if(ServiceLibrary.TVParam.GetVideoParameter(ref videoParameter))
                            {
                                this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.sysConfig.DispCfg[ucCounter].TVParam.bIsHDTV = videoParameter.bIsHDTV;
                                // The current TV standard is written both to
                                // Resolution.U32PreferredStandard and to TVParam.u32TvStandard.
                                // The available standards go to U32SupportedStandard and
                                // u32AvbStandard. CompareProfileDataWithCurrentData checks both
                                // copies of each value.
                                this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.sysConfig.DispCfg[ucCounter].Resolution.U32PreferredStandard = videoParameter.u32TVStandard;
                                this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.sysConfig.DispCfg[ucCounter].Resolution.U32SupportedStandard = videoParameter.u32AvailableTVStandard;

                                this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.sysConfig.DispCfg[ucCounter].TVParam.u32OverScanX = videoParameter.u32OverScanX;
                                this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.sysConfig.DispCfg[ucCounter].TVParam.u32OverScanY = videoParameter.u32OverScanY;
                                this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.sysConfig.DispCfg[ucCounter].TVParam.u32TvStandard = videoParameter.u32TVStandard;
                                this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.sysConfig.DispCfg[ucCounter].TVParam.u32TvFormat = videoParameter.u32TvFormat;
                                this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.sysConfig.DispCfg[ucCounter].TVParam.u32AvbStandard = videoParameter.u32AvailableTVStandard;
                            }
                        }
                    }
                    // These last two steps, the success mask and the self-reference in
                    // ProfilesInstance, run only when no exception occurred above.
                    this.wndParent.m_gfxFunc.m_builder.profilesData.IsServiceReq = (uint)ApplyResult.PROFILE_DISPLAY_SUCCESS_MASK;
                    this.wndParent.m_gfxFunc.m_builder.profilesData.ProfilesInstance = this.wndParent.m_gfxFunc.m_builder.profilesData;
                }
                catch(Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
        }

        //Update user generated profile name and store it into memory to compare
        public void UpdateDisplayProfiles(bool bApplyInProgress)
        {
            // Nothing is changed while an apply is running or while the combo is empty.
            if ((false == bApplyInProgress) && (0 < this.ComboSelectProfile.Items.Count))
            {
                // bSkipUpdate is raised just before SelectedProfileIndex changes, so any code that
                // checks the flag during that change sees it set.
                this.bSkipUpdate = true;
                // IndexOf returns -1 when the default entry text is not in the combo list.
                this.SelectedProfileIndex = this.ComboSelectProfile.Items.IndexOf(Utils.LoadResource("ProfileComboDefault"));
                this.LastAppliedDisplayProfileName = Utils.LoadResource("ProfileComboDefault");
            }
        }

        /// <summary>
        /// Updates Dirty bit when user selects some different setting that previosuly applied.
        /// </summary>
        /// <param name="bSet">true-> display setting are not applied, false-> display setting were previously applied </param>
        private void UpdateDirtyBitForDisplayProfiles(bool bSet)
        {
            // The flag follows bSet directly and nothing is done without a parent window.
            // DetectDisplayProfileChangesDuringAppClose only compares settings while this flag is
            // true.
            if (this.wndParent != null)
            {
                if (true == bSet)
                {
                    this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.bIsValueChanged = true;
                }
                else
                {
                    this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.bIsValueChanged = false;
                }
            }
        }

        /// <summary>
        /// Loads ProfileNameDialog view to get the profile string from user
        /// </summary>
        private string LaunchDisplayProfileNameDialog()
        {
            // string.Empty is the "no name" result, and callers test for it to stop their flow.
            string profileName = string.Empty;
            CustomControls.ProfileNameDialog profileDialog = new ProfileNameDialog(MainWindow.myP, Utils.LoadResource("ProfileDialogHeaderNew"), false);
            bool? result = profileDialog.ShowDialog();
            // Only a dialog result of true takes the typed name. A result of false or null, for
            // example when the dialog is closed, leaves the empty string.
            if (true == result && result.HasValue)
            {
                profileName = profileDialog.ProfileName;
            }
            return profileName;
        }

        /// <summary>
        /// Builds and updates CProfileData to store a newly created profile settings
        /// </summary>
        private void CreateNewDisplayProfile(string newProfileName)
        {
            // This method reads wndParent without a null check, so callers must only reach it
            // while the parent window is set. A name that fails validation writes nothing and only
            // shows a warning.
            if (true == IsDisplayProfileNameValid(newProfileName))
            {
                this.wndParent.m_gfxFunc.m_builder.profilesData.uiProfileCategory = (uint)ServiceLibrary.ProfilesConstants.enUiProfileCategories.DISPLAY;
                // This is the same header as SaveDisplayProfileData, except the operation is NEW.
                this.wndParent.m_gfxFunc.m_builder.profilesData.uiProfileOps = (uint)ServiceLibrary.ProfilesConstants.enUiProfileActions.NEW;
                this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.uiProfilePreference = (uint)ServiceLibrary.ProfilesConstants.enBitMaskProfilePrefernece.DEFAULT;
                this.wndParent.m_gfxFunc.m_builder.profilesData.profileName = newProfileName;
                this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.uiVersion = (uint)(ProfilesConstants.enCTcCfgCurUsrProfileCfgVersion.G4_USR_PROFILE_CFG_VERSION1);
                this.wndParent.m_gfxFunc.m_builder.profilesData.bValidProfilesOnly = false;

                ServiceLibrary.CDisplayConfig displayConfig = new ServiceLibrary.CDisplayConfig();
                // The system configuration is read first because the TV loop below depends on its
                // DispCfg entries.
                displayConfig.GetConfiguration(ref this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.sysConfig);

                // The color slots are rebuilt only when instanceColor is set. Otherwise colorData
                // keeps whatever entries it already had, and the selectedColor pass below works on
                // those.
                if(this.instanceColor != null)
                {
                    for (int nIndex = 0; nIndex < Utils.NUMDISPLAYS; nIndex++)
                    {
                        // Each slot is cleared and then refilled only when the backup has a device
                        // with a non-zero ID, as in SaveDisplayProfileData.
                        this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.colorData[nIndex] = null;
                        if (((CColorData)this.backupColorData).colors[nIndex].device != null && ((CColorData)this.backupColorData).colors[nIndex].device.U32DeviceID != 0)
                        {
                            this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.colorData[nIndex] = (CColor)((CColorData)this.backupColorData).colors[nIndex].Clone();
                        }    
                    }
                }

                // This pass copies the current selectedColor and the TV parameters, in the same
                // way as the second loop in SaveDisplayProfileData.
                for (uint ucCounter = 0; ucCounter < Utils.NUMDISPLAYS; ucCounter++)
                {
                    if (this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.colorData[ucCounter] != null)
                    {
                        this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.colorData[ucCounter].selectedColor =
                                this.wndParent.m_gfxFunc.m_builder.DisplaySettings.colorData.colors[ucCounter].selectedColor;
                    }
                    //Save CVideoParameter into profilesData
                    if (this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.sysConfig.DispCfg[ucCounter].DisplayDev != null &&
                         this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.sysConfig.DispCfg[ucCounter].DisplayDev.IsTV())
                    {
                        ServiceLibrary.TVParam.CVideoParameter videoParameter = new ServiceLibrary.TVParam.CVideoParameter();
                        videoParameter.curDevice.U32DeviceID = this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.sysConfig.DispCfg[ucCounter].DisplayDev.U32DeviceID;
                        if(ServiceLibrary.TVParam.GetVideoParameter(ref videoParameter))
                        {
                            this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.sysConfig.DispCfg[ucCounter].TVParam.bIsHDTV = videoParameter.bIsHDTV;
                            this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.sysConfig.DispCfg[ucCounter].Resolution.U32PreferredStandard = videoParameter.u32TVStandard;
                            this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.sysConfig.DispCfg[ucCounter].Resolution.U32SupportedStandard = videoParameter.u32AvailableTVStandard;

                            this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.sysConfig.DispCfg[ucCounter].TVParam.u32OverScanX = videoParameter.u32OverScanX;
                            this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.sysConfig.DispCfg[ucCounter].TVParam.u32OverScanY = videoParameter.u32OverScanY;
                            this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.sysConfig.DispCfg[ucCounter].TVParam.u32TvStandard = videoParameter.u32TVStandard;
                            this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.sysConfig.DispCfg[ucCounter].TVParam.u32TvFormat = videoParameter.u32TvFormat;
                            this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.sysConfig.DispCfg[ucCounter].TVParam.u32AvbStandard = videoParameter.u32AvailableTVStandard;
                        }
                    }
                }
                // The new profile becomes the last applied one. This is what lets
                // DetectDisplayProfileChangesDuringAppClose compare against it later.
                this.LastAppliedDisplayProfileName = this.wndParent.m_gfxFunc.m_builder.profilesData.profileName;
                this.wndParent.m_gfxFunc.m_builder.profilesData.IsServiceReq = (uint)ApplyResult.PROFILE_DISPLAY_SUCCESS_MASK;
                this.wndParent.m_gfxFunc.m_builder.profilesData.ProfilesInstance = this.wndParent.m_gfxFunc.m_builder.profilesData;
                // The dirty flag is cleared because the saved data now matches what was captured.
                UpdateDirtyBitForDisplayProfiles(false);
                // The combo is rebuilt before IndexOf runs. Without the rebuild, the new name
                // would not be in Items and the index would be -1.
                UpdateDisplayProfilesCombo();
                this.SelectedProfileIndex = this.ComboSelectProfile.Items.IndexOf(newProfileName);
            }
            else
            {
                string sErrorMessage = Utils.LoadResource("ProfilesErrorInvalidData");
                List<string> listButtonContent = new List<string>()
                                                {
                                                    Utils.LoadResource("OK"),
                                                };
                GfxMessageBoxControl.ShowDialogMe(this, System.Windows.WindowStartupLocation.CenterOwner, sErrorMessage, gfxFunc.appName, GfxMessageBoxImage.Warning, GfxMessageBoxButton.OK, listButtonContent, false, 0);
            }
        }

        /// <summary>
        /// The result pair drives the caller. A false result is an error to show. A true result
        /// with a message means the name exists and the user must confirm an overwrite. A true
        /// result with an empty message means the work is done. The checks run in order: the
        /// default name, then a system profile, then the exact current selection, then an existing
        /// or case-variant name, then create.
        /// </summary>
        private bool ValidateAndSaveDisplayPrfNameCases(string newProfileName, ref string sErrorMsg)
        {
            bool isProfileSaved = false;

            // The name is compared case-insensitively, so any spelling of the default entry text
            // counts as that entry.
            int result = string.Compare(newProfileName, Utils.LoadResource("ProfileComboDefault"), true);

            if (result == 0)
            {
                // The default entry cannot be a profile name, so nothing is saved.
                isProfileSaved = false;
                sErrorMsg = Utils.LoadResource("ProfilesErrorInvalidData");
            }
            else if (IsSystemProfile(newProfileName))
            {
                isProfileSaved = false;
                // A system profile name is refused, with a different message from the default-name
                // case.
                sErrorMsg = Utils.LoadResource("ProfilesErrorInvalidOperation");
            }
            else if (newProfileName.Equals(this.ProfilesSelectedItem))
            {
                // Saving over the currently selected profile needs no confirmation, so the message
                // is cleared.
                SaveDisplayProfileData(this.ProfilesSelectedItem);
                sErrorMsg = string.Empty;
                this.SelectedProfileIndex = this.ComboSelectProfile.Items.IndexOf(newProfileName);
                isProfileSaved = true;
            }
            else if (IsUserProfile(newProfileName) || IsDisplayProfileNameWithCaseInversion(newProfileName))
            {
                sErrorMsg = Utils.LoadResource("ProfilesErrorAlreadyExists");
                // The result is reported as true although nothing was written yet. The non-empty
                // message tells the caller to ask before overwriting.
                isProfileSaved = true;
            }
            else
            {
                // Only a name that passed every earlier check creates a new profile.
                CreateNewDisplayProfile(newProfileName);
                sErrorMsg = string.Empty;
                isProfileSaved = true;
            }

            return isProfileSaved;
        }

        /// <summary>
        /// This is a high level functionality, Checks for user chosen filename validation.
        /// </summary>
        private void ValidateAndCreateNewDisplayProfile()
        {
            // The combo selection is the default target name. It is only replaced when the dialog
            // below is shown.
            string fileName = this.ProfilesSelectedItem;
            // The default entry and a system profile are never saved under their own names, so a
            // fresh name is asked for. Any other selection is used as the target name directly.
            if (this.ProfilesSelectedItem == Utils.LoadResource("ProfileComboDefault") || IsSystemProfile(this.ProfilesSelectedItem))
            {
                fileName = LaunchDisplayProfileNameDialog();
            }

            // An empty name, from a cancelled dialog or an empty selection, ends the flow without
            // any message.
            if (fileName != string.Empty)
            {
                // Every branch of ValidateAndSaveDisplayPrfNameCases assigns this message, so the
                // null start value never reaches the checks below.
                string sErrMsg = null;
                bool result = ValidateAndSaveDisplayPrfNameCases(fileName, ref sErrMsg);
                // This branch is reached only for the "already exists" case, the one path that
                // returns true with a message.
                if(result && sErrMsg != string.Empty)
                {
                    GfxMessageBoxResult overWriteFileResult = GfxMessageBoxControl.ShowDialogMe(this, System.Windows.WindowStartupLocation.CenterOwner, sErrMsg, gfxFunc.appName, GfxMessageBoxImage.Warning, GfxMessageBoxButton.YesNo, new List<string>() { Utils.LoadResource("Yes"), Utils.LoadResource("No") }, false, 0);
                    if (GfxMessageBoxResult.Yes == overWriteFileResult)
                    {
                        string invertCaseProfileName = string.Empty;
                        //Check for case insensitive invert values
                        if (true == IsDisplayProfileNameWithCaseInversion(fileName, ref invertCaseProfileName))
                        {
                            fileName = invertCaseProfileName;
                        }
                        //Let existing profile be overidden
                        SaveDisplayProfileData(fileName);
                        //Set the profile selection 
                        this.SelectedProfileIndex = this.ComboSelectProfile.Items.IndexOf(fileName);
                    }
                    else
                    {
                        // Re-entry reopens the name dialog only while the selection is still the
                        // default entry or a system profile. Otherwise the same selected name is
                        // validated again. Each retry adds a stack frame until the user cancels or
                        // picks a valid name.
                        ValidateAndCreateNewDisplayProfile();
                    }
                }
                else if(!result)
                {
                    // This covers the error case: a default or system name. Only an OK answer
                    // restarts the flow, and any other dialog result ends it.
                    GfxMessageBoxResult errResult = GfxMessageBoxControl.ShowDialogMe(this, System.Windows.WindowStartupLocation.CenterOwner, sErrMsg, gfxFunc.appName, GfxMessageBoxImage.Warning, GfxMessageBoxButton.OK, new List<string>() { Utils.LoadResource("OK") }, false, 0);

                    if (GfxMessageBoxResult.OK == errResult)
                    {
                        // The retry calls this method again from the start, with the same rules as
                        // the overwrite No path above.
                        ValidateAndCreateNewDisplayProfile();
                    }
                }
            }
        }

        /// <summary>
        /// Loads ProfileNameDialog view and gets the profile name
        /// </summary>
        private string LaunchDisplayProfileRenameDialog(string oldProfileName)
        {
            // The dialog opens prefilled with the old name. On success, NewProfileName is read,
            // not ProfileName.
            string profileName = string.Empty;
            CustomControls.ProfileNameDialog profileDialog = new ProfileNameDialog(MainWindow.myP, Utils.LoadResource("ProfileDialogHeaderRename"), true);
            profileDialog.ProfileName = oldProfileName;
            bool? result = profileDialog.ShowDialog();
            // A result of false or null returns the empty string, which the rename flow treats as
            // a cancel.
            if (true == result && result.HasValue)
            {
                profileName = profileDialog.NewProfileName;
            }
            return profileName;
        }

        private void RenameDisplayProfile(string oldProfileName, string newProfileName)
        {
            // As in CreateNewDisplayProfile, wndParent is used without a null check, and an
            // invalid name only shows a warning.
            if (true == IsDisplayProfileNameValid(newProfileName))
            {
                this.wndParent.m_gfxFunc.m_builder.profilesData.uiProfileCategory = (uint)ServiceLibrary.ProfilesConstants.enUiProfileCategories.DISPLAY;
                this.wndParent.m_gfxFunc.m_builder.profilesData.uiProfileOps = (uint)ServiceLibrary.ProfilesConstants.enUiProfileActions.RENAME;
                this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.uiProfilePreference = (uint)ServiceLibrary.ProfilesConstants.enBitMaskProfilePrefernece.DEFAULT;
                // For a rename, profileName holds the old name and newProfileName holds the
                // target. No configuration or color data is gathered, so the request carries only
                // names and header fields.
                this.wndParent.m_gfxFunc.m_builder.profilesData.profileName = oldProfileName;
                this.wndParent.m_gfxFunc.m_builder.profilesData.newProfileName = newProfileName;
                this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.uiVersion = (uint)(ProfilesConstants.enCTcCfgCurUsrProfileCfgVersion.G4_USR_PROFILE_CFG_VERSION1);
                this.wndParent.m_gfxFunc.m_builder.profilesData.bValidProfilesOnly = false;
                this.wndParent.m_gfxFunc.m_builder.profilesData.IsServiceReq = (uint)ApplyResult.PROFILE_DISPLAY_SUCCESS_MASK;
                this.wndParent.m_gfxFunc.m_builder.profilesData.ProfilesInstance = this.wndParent.m_gfxFunc.m_builder.profilesData;
                // The last applied name follows the rename only when the renamed profile was the
                // last applied one. For example, renaming "A" to "B" while "A" was applied makes
                // "B" the last applied name, and renaming "C" leaves "A" in place.
                this.LastAppliedDisplayProfileName = this.LastAppliedDisplayProfileName == oldProfileName ? newProfileName : this.LastAppliedDisplayProfileName;
                // The combo is rebuilt before the new name is looked up, so IndexOf can find it.
                UpdateDisplayProfilesCombo();
                this.SelectedProfileIndex = this.ComboSelectProfile.Items.IndexOf(newProfileName);
            }
            else
            {
                string sErrorMessage = Utils.LoadResource("ProfilesErrorInvalidData");
                List<string> listButtonContent = new List<string>()
                                                {
                                                    Utils.LoadResource("OK"),
                                                };

                GfxMessageBoxControl.ShowDialogMe(this, System.Windows.WindowStartupLocation.CenterOwner, sErrorMessage, gfxFunc.appName, GfxMessageBoxImage.Warning, GfxMessageBoxButton.OK, listButtonContent, false, 0);
            }
        }

        /// <summary>
        /// Called by RenameButton click event handler, Launches Profile Name dialog box and validates, renames existing profile name
        /// </summary>
        private void ValidateAndRenameDisplayProfile()
        {
            // The current selection is the profile being renamed, and it is read before the dialog
            // opens.
            string oldProfileName = this.ProfilesSelectedItem;
            string newProfileName = LaunchDisplayProfileRenameDialog(oldProfileName);
            // An empty result means the dialog was cancelled, and nothing happens.
            if (string.Empty != newProfileName)
            {
                // A name not yet in use goes straight to RenameDisplayProfile, which still applies
                // its own validity check.
                if (!IsExistingDisplayProfile(newProfileName))
                {
                    RenameDisplayProfile(oldProfileName, newProfileName);
                }
                else
                {
                    // The name matches an existing entry. This case-insensitive check tells the
                    // default entry apart from other existing names.
                    int result = string.Compare(newProfileName, Utils.LoadResource("ProfileComboDefault"), true);
                    // Only existing user names may be overwritten. The default entry and system
                    // profiles go to the error branch.
                    if ((!IsSystemProfile(newProfileName)) && (result != 0))
                    {
                        string message = Utils.LoadResource("ProfilesErrorAlreadyExists");
                        // If the message resource is empty, no prompt is shown and the rename goes
                        // ahead directly.
                        if ("" != message)
                        {
                            GfxMessageBoxResult overWriteFileResult = GfxMessageBoxControl.ShowDialogMe(this, System.Windows.WindowStartupLocation.CenterOwner, message, gfxFunc.appName, GfxMessageBoxImage.Warning, GfxMessageBoxButton.YesNo, new List<string>() { Utils.LoadResource("Yes"), Utils.LoadResource("No") }, false, 0);
                            if (GfxMessageBoxResult.Yes == overWriteFileResult)
                            {
                                string invertCaseProfileName = string.Empty;
                                //Check for case insensitive invert values
                                if (true == IsDisplayProfileNameWithCaseInversion(newProfileName, ref invertCaseProfileName))
                                {
                                    // A case-variant that maps back to the profile being renamed
                                    // means the target is the profile itself. The method returns
                                    // without writing anything.
                                    if (oldProfileName.Equals(invertCaseProfileName))
                                    {
                                        return;
                                    }
                                    // The stored spelling replaces the typed one, so the rename
                                    // overwrites the existing entry instead of adding a case
                                    // variant.
                                    newProfileName = invertCaseProfileName;
                                }
                                //Allow profile to be overridden since it already exists
                                RenameDisplayProfile(oldProfileName, newProfileName);
                            }
                            else
                            {
                                // A No answer reopens the rename dialog through recursion. The
                                // selection has not changed, so the old name is the same.
                                ValidateAndRenameDisplayProfile();
                            }
                        }
                        else
                        {
                            RenameDisplayProfile(oldProfileName, newProfileName);
                        }
                    }
                    else
                    {
                        string errMsg = null;
                        // The default entry gets the invalid-data message. Every other name here
                        // is a system profile and gets the invalid-operation message.
                        if (result == 0)
                        {
                            errMsg = Utils.LoadResource("ProfilesErrorInvalidData");
                        }
                        else
                        {
                            errMsg = Utils.LoadResource("ProfilesErrorInvalidOperation");
                        }
                        GfxMessageBoxResult errResult = GfxMessageBoxControl.ShowDialogMe(this, System.Windows.WindowStartupLocation.CenterOwner, errMsg, gfxFunc.appName, GfxMessageBoxImage.Warning, GfxMessageBoxButton.OK, new List<string>() { Utils.LoadResource("OK") }, false, 0);

                        if (GfxMessageBoxResult.OK == errResult)
                        {
                            // Only an OK answer retries. Each retry adds a stack frame until the
                            // user cancels or picks a usable name.
                            ValidateAndRenameDisplayProfile();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Display message in case end user changed some settings and quits the application
        /// </summary>
        public void DetectDisplayProfileChangesDuringAppClose()
        {
            // Both the parent window and profilesData must exist before the flag can be read.
            if (null != this.wndParent && null != this.wndParent.m_gfxFunc.m_builder.profilesData)
            {
                // The comparison runs only while settings are marked dirty.
                // UpdateDirtyBitForDisplayProfiles(false) after a save turns this check off.
                if (true == this.wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.bIsValueChanged)
                {
                    string profileName = ProfilesSelectedItem;
                    // The stored data for the selected profile is looked up before the name
                    // checks, and then handed to the comparison.
                    CProfilesData currentProfile = GetDisplayProfileData(profileName);

                    // The user is asked only when the selection is still the last applied profile.
                    // A selection that was never applied is not compared.
                    if (null != profileName && this.LastAppliedDisplayProfileName == profileName)
                    {
                        // A true result means at least one tracked setting differs from the stored
                        // profile.
                        if (true == CompareProfileDataWithCurrentData(currentProfile))
                        {
                            // The default entry and system profiles are never offered for saving,
                            // so their changes are dropped at close without asking.
                            if (profileName != Utils.LoadResource("ProfileComboDefault") && (!this.IsSystemProfile(profileName)))
                            {
                                GfxMessageBoxResult saveResult = GfxMessageBoxControl.ShowDialogMe(this, System.Windows.WindowStartupLocation.CenterOwner, Utils.LoadResource("ProfilesSaveConfirmationMessage"), gfxFunc.appName, GfxMessageBoxImage.Warning, GfxMessageBoxButton.YesNo, new List<string>() { Utils.LoadResource("Yes"), Utils.LoadResource("No") }, false, 0);
                                if (GfxMessageBoxResult.Yes == saveResult)
                                {
                                    // The save runs under the selected name and fills profilesData
                                    // in the same way as an explicit save.
                                    SaveDisplayProfileData(profileName);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The method returns true at the first difference it finds. It checks OpMode first, then
        /// each slot in this order: device ID, orientation, position, resolution, scaling, TV
        /// parameters and color. Any group that is null on either side is skipped, not counted as a
        /// change.
        /// </summary>
        private bool CompareProfileDataWithCurrentData(CProfilesData profilesData)
        {
            bool bIsChanged = false;

            ServiceLibrary.CDisplayConfig displayConfig = new ServiceLibrary.CDisplayConfig();
            ServiceLibrary.CDisplayConfig.CSystemConfig currentSysOpMode = new ServiceLibrary.CDisplayConfig.CSystemConfig();
            // A fresh configuration read gives the current state to compare against. It is
            // separate from the sysConfig stored in profilesData.
            displayConfig.GetConfiguration(ref currentSysOpMode);
            // Select Display
            if (!profilesData.displaySettings.sysConfig.OpMode.Compare(currentSysOpMode.OpMode))
            {
                bIsChanged = true;
            }
            
            if (bIsChanged == false)
            {
                for (int nIndex = 0; nIndex < Utils.NUMDISPLAYS; nIndex++)
                {
                    //Select Device (a slot with no display has no DisplayDev)
                    if (profilesData.displaySettings.sysConfig.DispCfg[nIndex].DisplayDev?.U32DeviceID != currentSysOpMode.DispCfg[nIndex].DisplayDev?.U32DeviceID)
                    {
                        bIsChanged = true;
                        break;
                    }
                    // Orientation is compared only when both sides have orientation data.
                    if (profilesData.displaySettings.sysConfig.DispCfg[nIndex].DisplayOrientation != null && currentSysOpMode.DispCfg[nIndex].DisplayOrientation != null &&
                         profilesData.displaySettings.sysConfig.DispCfg[nIndex].DisplayOrientation.Orientation != currentSysOpMode.DispCfg[nIndex].DisplayOrientation.Orientation)
                    {
                        bIsChanged = true;
                        break;
                    }

                    // A difference on any of the four edges of the position counts as a change.
                    if (profilesData.displaySettings.sysConfig.DispCfg[nIndex].Position != null && currentSysOpMode.DispCfg[nIndex].Position != null)
                    {
                        if (profilesData.displaySettings.sysConfig.DispCfg[nIndex].Position.IBottom != currentSysOpMode.DispCfg[nIndex].Position.IBottom)
                        {
                            bIsChanged = true;
                            break;
                        }
                        if (profilesData.displaySettings.sysConfig.DispCfg[nIndex].Position.ILeft != currentSysOpMode.DispCfg[nIndex].Position.ILeft)
                        {
                            bIsChanged = true;
                            break;
                        }
                        if (profilesData.displaySettings.sysConfig.DispCfg[nIndex].Position.IRight != currentSysOpMode.DispCfg[nIndex].Position.IRight)
                        {
                            bIsChanged = true;
                            break;
                        }
                        if (profilesData.displaySettings.sysConfig.DispCfg[nIndex].Position.ITop != currentSysOpMode.DispCfg[nIndex].Position.ITop)
                        {
                            bIsChanged = true;
                            break;
                        }
                    }

                    if (profilesData.displaySettings.sysConfig.DispCfg[nIndex].Resolution != null && currentSysOpMode.DispCfg[nIndex].Resolution != null)
                    {
                        if (profilesData.displaySettings.sysConfig.DispCfg[nIndex].Resolution.U16HzRes != currentSysOpMode.DispCfg[nIndex].Resolution.U16HzRes)
                        {
                            bIsChanged = true;
                            break;
                        }
                        if (profilesData.displaySettings.sysConfig.DispCfg[nIndex].Resolution.U16PixelDepth != currentSysOpMode.DispCfg[nIndex].Resolution.U16PixelDepth)
                        {
                            bIsChanged = true;
                            break;
                        }
                        // The refresh rate and the interlace flag are checked together, so a
                        // switch from progressive to interlaced at the same rate is still a
                        // change.
                        if (profilesData.displaySettings.sysConfig.DispCfg[nIndex].Resolution.U16RefreshRate != currentSysOpMode.DispCfg[nIndex].Resolution.U16RefreshRate ||
                             profilesData.displaySettings.sysConfig.DispCfg[nIndex].Resolution.BInterlaceFlag != currentSysOpMode.DispCfg[nIndex].Resolution.BInterlaceFlag)
                        {
                            bIsChanged = true;
                            break;
                        }
                        if (profilesData.displaySettings.sysConfig.DispCfg[nIndex].Resolution.U16VtRes != currentSysOpMode.DispCfg[nIndex].Resolution.U16VtRes)
                        {
                            bIsChanged = true;
                            break;
                        }
                        // The two standard fields are the ones SaveDisplayProfileData overwrites
                        // from GetVideoParameter for TV outputs.
                        if (profilesData.displaySettings.sysConfig.DispCfg[nIndex].Resolution.U32PreferredStandard != currentSysOpMode.DispCfg[nIndex].Resolution.U32PreferredStandard)
                        {
                            bIsChanged = true;
                            break;
                        }
                        if (profilesData.displaySettings.sysConfig.DispCfg[nIndex].Resolution.U32SupportedStandard != currentSysOpMode.DispCfg[nIndex].Resolution.U32SupportedStandard)
                        {
                            bIsChanged = true;
                            break;
                        }
                    }

                    if (profilesData.displaySettings.sysConfig.DispCfg[nIndex].Scaling != null && currentSysOpMode.DispCfg[nIndex].Scaling != null)
                    {
                        // The aspect option must match before the custom values are looked at.
                        if (profilesData.displaySettings.sysConfig.DispCfg[nIndex].Scaling.u32AspectOption != currentSysOpMode.DispCfg[nIndex].Scaling.u32AspectOption)
                        {
                            bIsChanged = true;
                            break;
                        }
                        // Only when u32AspectOption equals 8 are the custom X and Y values
                        // compared. They are checked against backupScalingData, not against
                        // currentSysOpMode.
                        if ((8u == profilesData.displaySettings.sysConfig.DispCfg[nIndex].Scaling.u32AspectOption))
                        {
                            // This cast requires backupScalingData to hold a CRotationScalingData
                            // with an entry for every slot index.
                            CRotationScalingData rotationScalingData = (CRotationScalingData)this.backupScalingData;
                            if (profilesData.displaySettings.sysConfig.DispCfg[nIndex].Scaling.u32DevCurrentXX != rotationScalingData.RotationScaling[nIndex].Scaling.customScalingX.u32CustomActionCurrent)
                            {
                                bIsChanged = true;
                                break;
                            }
                            if (profilesData.displaySettings.sysConfig.DispCfg[nIndex].Scaling.u32DevCurrentYY != rotationScalingData.RotationScaling[nIndex].Scaling.customScalingY.u32CustomActionCurrent)
                            {
                                bIsChanged = true;
                                break;
                            }
                        }
                    }

                    // The TV fields are compared only when both sides have TVParam data. This
                    // includes the overscan, format and standard values written during save.
                    if (profilesData.displaySettings.sysConfig.DispCfg[nIndex].TVParam != null && currentSysOpMode.DispCfg[nIndex].TVParam != null)
                    {
                        if (profilesData.displaySettings.sysConfig.DispCfg[nIndex].TVParam.bIsHDTV != currentSysOpMode.DispCfg[nIndex].TVParam.bIsHDTV)
                        {
                            bIsChanged = true;
                            break;
                        }
                        if (profilesData.displaySettings.sysConfig.DispCfg[nIndex].TVParam.u32AvbStandard != currentSysOpMode.DispCfg[nIndex].TVParam.u32AvbStandard)
                        {
                            bIsChanged = true;
                            break;
                        }
                        if (profilesData.displaySettings.sysConfig.DispCfg[nIndex].TVParam.u32OverScanX != currentSysOpMode.DispCfg[nIndex].TVParam.u32OverScanX)
                        {
                            bIsChanged = true;
                            break;
                        }
                        if (profilesData.displaySettings.sysConfig.DispCfg[nIndex].TVParam.u32OverScanY != currentSysOpMode.DispCfg[nIndex].TVParam.u32OverScanY)
                        {
                            bIsChanged = true;
                            break;
                        }
                        if (profilesData.displaySettings.sysConfig.DispCfg[nIndex].TVParam.u32TvFormat != currentSysOpMode.DispCfg[nIndex].TVParam.u32TvFormat)
                        {
                            bIsChanged = true;
                            break;
                        }
                        if (profilesData.displaySettings.sysConfig.DispCfg[nIndex].TVParam.u32TvStandard != currentSysOpMode.DispCfg[nIndex].TVParam.u32TvStandard)
                        {
                            bIsChanged = true;
                            break;
                        }
                    }

                    // This guard checks the builder's current colors, but the values compared
                    // below come from backupColorData.
                    if (profilesData.displaySettings.colorData[nIndex] != null && this.wndParent.m_gfxFunc.m_builder.DisplaySettings.colorData.colors[nIndex] != null)
                    {
                        // Three components are compared for each color property, so every
                        // I32CurrentValues array here must have at least three entries. A break
                        // inside this loop leaves only this loop. The slot loop goes on, but
                        // bIsChanged stays true and is returned.
                        for (int jIndex = 0; jIndex < 3; jIndex++)
                        {
                            if (profilesData.displaySettings.colorData[nIndex].Brightness != null && 
                                 ((CColorData)this.backupColorData).colors[nIndex].Brightness != null &&
                                 profilesData.displaySettings.colorData[nIndex].Brightness.I32CurrentValues[jIndex] != ((CColorData)this.backupColorData).colors[nIndex].Brightness.I32CurrentValues[jIndex])
                            {
                                bIsChanged = true;
                                break;
                            }
                            if (profilesData.displaySettings.colorData[nIndex].Contrast != null && 
                                 ((CColorData)this.backupColorData).colors[nIndex].Contrast != null && 
                                 profilesData.displaySettings.colorData[nIndex].Contrast.I32CurrentValues[jIndex] != ((CColorData)this.backupColorData).colors[nIndex].Contrast.I32CurrentValues[jIndex])
                            {
                                bIsChanged = true;
                                break;
                            }
                            if (profilesData.displaySettings.colorData[nIndex].Gamma != null && 
                                 ((CColorData)this.backupColorData).colors[nIndex].Gamma != null &&
                                 profilesData.displaySettings.colorData[nIndex].Gamma.I32CurrentValues[jIndex] != ((CColorData)this.backupColorData).colors[nIndex].Gamma.I32CurrentValues[jIndex])
                            {
                                bIsChanged = true;
                                break;
                            }
                            // bHLSSupport selects which properties are compared. With it set, hue
                            // and saturation are compared. Without it, gamut expansion and narrow
                            // gamut are compared.
                            if (profilesData.displaySettings.colorData[nIndex].bHLSSupport == true)
                            {
                                if (profilesData.displaySettings.colorData[nIndex].Hue != null && 
                                     ((CColorData)this.backupColorData).colors[nIndex].Hue != null &&
                                     profilesData.displaySettings.colorData[nIndex].Hue.I32CurrentValues[jIndex] != ((CColorData)this.backupColorData).colors[nIndex].Hue.I32CurrentValues[jIndex])
                                {
                                    bIsChanged = true;
                                    break;
                                }
                                if (profilesData.displaySettings.colorData[nIndex].Saturation != null && 
                                     ((CColorData)this.backupColorData).colors[nIndex].Saturation != null &&
                                     profilesData.displaySettings.colorData[nIndex].Saturation.I32CurrentValues[jIndex] != ((CColorData)this.backupColorData).colors[nIndex].Saturation.I32CurrentValues[jIndex])
                                {
                                    bIsChanged = true;
                                    break;
                                }
                            }
                            else
                            {
                                // The gamut expansion level counts only when both sides report
                                // support. If either side lacks support, a level difference is
                                // ignored.
                                if (profilesData.displaySettings.colorData[nIndex].gamutExpansion != null && 
                                     ((CColorData)this.backupColorData).colors[nIndex].gamutExpansion != null &&
                                    profilesData.displaySettings.colorData[nIndex].gamutExpansion.bSupported &&
                                    ((CColorData)this.backupColorData).colors[nIndex].gamutExpansion.bSupported &&
                                    profilesData.displaySettings.colorData[nIndex].gamutExpansion.GamutExpansionLevel != ((CColorData)this.backupColorData).colors[nIndex].gamutExpansion.GamutExpansionLevel)
                                {
                                    bIsChanged = true;
                                    break;
                                }
                                if (profilesData.displaySettings.colorData[nIndex].narrowGamut != null && 
                                     ((CColorData)this.backupColorData).colors[nIndex].narrowGamut != null && 
                                     profilesData.displaySettings.colorData[nIndex].narrowGamut.bEnabled !=
                                     ((CColorData)this.backupColorData).colors[nIndex].narrowGamut.bEnabled)
                                {
                                    bIsChanged = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // False means every compared field matched, or every differing group was null or
            // unsupported on one side.
            return bIsChanged;
        }
    }//class DisplayMainPage : MainPage, System.Windows.Markup.IComponentConnector
}//namespace GfxUIMetro.Display

/*
 * Drives the display-profile part of the Display settings page: choosing, applying, cancelling,
 * saving, renaming and deleting named profiles listed in ComboSelectProfile. When a named profile
 * is selected, the selection handler loads it with GetDisplayProfileData and checks its gamut
 * settings against the displays in the current topology. Depending on that check and on which
 * entry the combo shows, it then loads the profile into the controls, offers to re-save it, or
 * falls back to the default entry. Apply, cancel and delete share LastAppliedDisplayProfileName,
 * so a cancel can restore the last applied selection. Delete requests are written into the shared
 * wndParent.m_gfxFunc.m_builder.profilesData object, and bSkipUpdate lets one later selection of
 * the default entry skip reloading current settings.
 */
namespace GfxUIMetro.Display
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using MetroIntelGenericUIFramework.Common;
    using MetroIntelGenericUIFramework.UserControls;
    using ServiceLibrary;
    /// <summary>
    /// Page containing the Display settings controls
    /// </summary>
    public partial class DisplayMainPage : MainPage
    {
        #region Member Functions
        /// <summary>
        /// Compares Profile Color data With Last Applied LastcolorData
        /// </summary>
        /// <param name="profilesData"></param>
        /// <returns></returns>
        private bool CompareProfileColorDataWithLastColorData(CProfilesData profilesData, int index)
        {
            // Returns true at the first field that differs for display slot index. It returns
            // false when either side's entry at that slot is null, or when every guarded
            // comparison matches.
            bool bIsChanged = false;
            // Both the profile's entry and LastcolorData's entry must exist at this slot; if
            // either is missing, the method reports no change.
            if (profilesData.displaySettings.colorData[index] != null && LastcolorData.colors[index] != null)
            {
                // i walks the three per-channel values of I32CurrentValues (0 to 2), so each
                // compared array must hold at least three entries. The gamut-expansion and
                // narrow-gamut checks do not use i, so they give the same result on every pass.
                // Example: brightness {50,50,50} against {50,52,50} differs at i = 1, so the loop
                // breaks and the method returns true.
                for (int i = 0; i < 3; i++)
                {
                    // Each property is compared only when it exists on both sides, so a null on
                    // either side counts as unchanged rather than as a difference.
                    if (profilesData.displaySettings.colorData[index].Brightness != null && LastcolorData.colors[index].Brightness != null
                        && profilesData.displaySettings.colorData[index].Brightness.I32CurrentValues[i] != LastcolorData.colors[index].Brightness.I32CurrentValues[i])
                    {
                        bIsChanged = true;
                        break;
                    }

                    if (profilesData.displaySettings.colorData[index].Contrast != null && LastcolorData.colors[index].Contrast != null
                        && profilesData.displaySettings.colorData[index].Contrast.I32CurrentValues[i] != LastcolorData.colors[index].Contrast.I32CurrentValues[i])
                    {
                        bIsChanged = true;
                        break;
                    }

                    if (profilesData.displaySettings.colorData[index].Gamma != null && LastcolorData.colors[index].Gamma != null
                        && profilesData.displaySettings.colorData[index].Gamma.I32CurrentValues[i] != LastcolorData.colors[index].Gamma.I32CurrentValues[i])
                    {
                        bIsChanged = true;
                        break;
                    }

                    // Only the profile's bHLSSupport chooses the branch. When it is true, hue and
                    // saturation are compared; otherwise the gamut-expansion level is compared,
                    // and only when both sides mark it supported. The LastcolorData flag is never
                    // read.
                    if (profilesData.displaySettings.colorData[index].bHLSSupport == true)
                    {
                        //For HLS controls
                        if (profilesData.displaySettings.colorData[index].Hue != null && LastcolorData.colors[index].Hue != null
                            && profilesData.displaySettings.colorData[index].Hue.I32CurrentValues[i] != LastcolorData.colors[index].Hue.I32CurrentValues[i])
                        {
                            bIsChanged = true;
                            break;
                        }

                        if (profilesData.displaySettings.colorData[index].Saturation != null && LastcolorData.colors[index].Saturation != null
                        && profilesData.displaySettings.colorData[index].Saturation.I32CurrentValues[i] != LastcolorData.colors[index].Saturation.I32CurrentValues[i])
                        {
                            bIsChanged = true;
                            break;
                        }
                    }
                    else
                    {
                        //For GE controls
                        if (profilesData.displaySettings.colorData[index].gamutExpansion != null && profilesData.displaySettings.colorData[index].gamutExpansion.bSupported
                            && LastcolorData.colors[index].gamutExpansion != null && LastcolorData.colors[index].gamutExpansion.bSupported && profilesData.displaySettings.colorData[index].gamutExpansion.GamutExpansionLevel != LastcolorData.colors[index].gamutExpansion.GamutExpansionLevel)
                        {
                            bIsChanged = true;
                            break;
                        }
                    }

                    // Narrow gamut compares only the enabled state, and only when the profile
                    // marks it supported. On the LastcolorData side, just the object's presence is
                    // checked, not its bSupported flag.
                    if (profilesData.displaySettings.colorData[index].narrowGamut != null && profilesData.displaySettings.colorData[index].narrowGamut.bSupported
                        && LastcolorData.colors[index].narrowGamut != null
                        && profilesData.displaySettings.colorData[index].narrowGamut.bEnabled != LastcolorData.colors[index].narrowGamut.bEnabled)
                    {
                        bIsChanged = true;
                        break;
                    }
                }
            }
            return bIsChanged;
        }

        /// <summary>
        /// This function updates combobox profile data on applying from display page
        /// </summary>
        public void OnProfilesApply()
        {
            // Without a parent window nothing is recorded, and LastAppliedDisplayProfileName keeps
            // its earlier value.
            if (wndParent != null)
            {
                // Records the applied combo entry so that OnProfilesCancel can reselect it later.
                LastAppliedDisplayProfileName = this.ProfilesSelectedItem;
                // The color backup is cloned only on the first apply; later applies keep that
                // first snapshot.
                if (this.backupColorData == null)
                {
                    this.backupColorData = this.colorData.Clone();
                }
                //Set system default profile only when there is a change in settings use case
                if (wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.bIsValueChanged && (this.IsSystemProfile(LastAppliedDisplayProfileName) == true))
                {
                    // Runs when the builder's changed flag is set and the applied name is a system
                    // profile. Both the visible selection and the recorded last-applied name then
                    // switch to the default entry.
                    this.ProfilesSelectedItem = Utils.LoadResource("ProfileComboDefault");
                    LastAppliedDisplayProfileName = Utils.LoadResource("ProfileComboDefault");
                }
            }
        }

        /// <summary>
        /// This function updates combobox profile data on cancelling from display page
        /// </summary>
        public void OnProfilesCancel()
        {
            // Reselects the last applied profile, or the default entry when none has been
            // recorded. If the name is no longer in the combo, IndexOf returns -1, and that -1 is
            // assigned to SelectedProfileIndex.
            if (LastAppliedDisplayProfileName != null)
            {
                SelectedProfileIndex = ComboSelectProfile.Items.IndexOf(LastAppliedDisplayProfileName);
            }
            else
            {
                SelectedProfileIndex = ComboSelectProfile.Items.IndexOf(Utils.LoadResource("ProfileComboDefault"));
            }
        }

        /// <summary>
        /// Load the data into profile panel based on profile selected.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void comboDisplayProfileSelector_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // Re-entry guard: if assigning SyncProfileIndex below raises this handler again, the
            // nested call returns here and does none of the profile work.
            if (this.bProfileFlag)
            {
                return;
            }
            ComboBox cb = sender as ComboBox;
            if (cb != null)
            {
                this.bProfileFlag = true;
                // Copies the sender's index into SyncProfileIndex while the guard flag is held.
                // The flag is cleared right afterwards, so later selections run normally.
                SyncProfileIndex = cb.SelectedIndex;
                this.bProfileFlag = false;
            }
            // With more than one item, a named profile can be chosen. With exactly one item, only
            // the default entry exists (see the branch at the end). With zero items, nothing
            // happens.
            if (ComboSelectProfile.Items.Count > 1)
            {
                {
                    switch (ProfilesSelectedItem)
                    {
                        case null:
                            break;

                        default:
                            string strDefaultCombo = Utils.LoadResource("ProfileComboDefault");
                            // Named profiles go through loading and validation; the default entry
                            // takes the else branch, which restores current settings.
                            if (ProfilesSelectedItem != strDefaultCombo)
                            {
                                CProfilesData profilesData = GetDisplayProfileData(ProfilesSelectedItem);
                                // Validation runs only while the profile's bValidProfilesOnly is
                                // true. Either of the two passes below may clear it, which marks
                                // the profile invalid for the displays now connected.
                                if (profilesData.bValidProfilesOnly == true)
                                {
                                    //base restriction on current num of devices connected unlike existing one which is based on max num of devices ever supported.
                                    for (int selectedDevice = 0; selectedDevice < Utils.NUMDISPLAYS; selectedDevice++)
                                    {
                                        // First pass looks for a slot whose gamut expansion is
                                        // enabled but not supported. Only if that slot's device ID
                                        // matches a target in the current topology is the profile
                                        // marked invalid, so unconnected devices never invalidate
                                        // it.
                                        if (profilesData.displaySettings.colorData[selectedDevice] != null && profilesData.displaySettings.colorData[selectedDevice].gamutExpansion != null
                                            && profilesData.displaySettings.colorData[selectedDevice].gamutExpansion.bEnabled == true && !profilesData.displaySettings.colorData[selectedDevice].gamutExpansion.bSupported)
                                        {
                                            //find anyone displayid connected
                                            foreach (CDisplayConfig.CPathInfo each in ResolutionData.curTopology.PathInfo)
                                            {
                                                if (each.TargetDevice.U32DeviceID == profilesData.displaySettings.colorData[selectedDevice].device.U32DeviceID)
                                                {
                                                    profilesData.bValidProfilesOnly = false;
                                                    break;
                                                }
                                            }
                                            // Once the inner search clears the flag, the outer
                                            // slot loop stops as well.
                                            if (profilesData.bValidProfilesOnly == false)
                                            {
                                                break;
                                            }
                                        }
                                    }//end of for

                                    // Second pass, for each slot with narrow-gamut data, scans the
                                    // first U32NumOfPaths paths. The profile becomes invalid when
                                    // a connected device matches, the profile says narrow gamut is
                                    // supported, and the live DisplaySettings color entry at path
                                    // index i says it is not. That live entry is indexed by path
                                    // position, not by profile slot.
                                    for (int selectedDevice = 0; selectedDevice < Utils.NUMDISPLAYS; selectedDevice++)
                                    {
                                        //base restriction on current num of devices connected unlike existing one which is based on max num of devices ever supported.
                                        if (profilesData.displaySettings.colorData[selectedDevice] != null && profilesData.displaySettings.colorData[selectedDevice].narrowGamut != null)
                                        {
                                            //find anyone displayid connected
                                            for (int i = 0; i < ResolutionData.curTopology.U32NumOfPaths; i++)
                                            {
                                                if ((ResolutionData.curTopology.PathInfo[i].TargetDevice.U32DeviceID == profilesData.displaySettings.colorData[selectedDevice].device.U32DeviceID) && profilesData.displaySettings.colorData[selectedDevice].narrowGamut.bSupported && (!wndParent.m_gfxFunc.m_builder.DisplaySettings.colorData.colors[i].narrowGamut.bSupported))
                                                {
                                                    profilesData.bValidProfilesOnly = false;
                                                    break;
                                                }
                                            }
                                            // Same early exit as the first pass: once invalid, the
                                            // remaining slots are not examined.
                                            if (profilesData.bValidProfilesOnly == false)
                                            {
                                                break;
                                            }
                                        }
                                    }//end of for
                                }
                                // An invalid profile is handled in one of two ways, depending on
                                // whether the combo currently sits on the default entry.
                                if (profilesData.bValidProfilesOnly == false)
                                {
                                    // When the combo is not on the default entry, the user is
                                    // asked whether to re-save the profile for the present
                                    // configuration.
                                    if (ComboSelectProfile.Items.IndexOf(strDefaultCombo) != SelectedProfileIndex)
                                    {
                                        string strValidate = Utils.LoadResource("ProfilesErrorInvalidProfile");
                                        // An empty error text skips the dialog, and the profile is
                                        // re-saved at once, as if the user had answered Yes.
                                        if (!strValidate.Equals(""))
                                        {
                                            GfxMessageBoxResult sResult = GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, strValidate, gfxFunc.appName,
                                                                                                             GfxMessageBoxImage.Error, GfxMessageBoxButton.YesNo,
                                                                                                             new List<string> { Utils.LoadResource("Yes"), Utils.LoadResource("No") });

                                            if (GfxMessageBoxResult.Yes == sResult)
                                            {
                                                // Yes re-saves the profile under the same name
                                                // through SaveDisplayProfileData. It then reselects
                                                // the profile by name and enables delete and rename,
                                                // since a named profile is now shown.
                                                this.SaveDisplayProfileData(profilesData.profileName);
                                                SelectedProfileIndex = ComboSelectProfile.Items.IndexOf(profilesData.profileName);
                                                this.appBar.EnableButton(this.deleteButton);
                                                this.appBar.EnableButton(this.renameButton);
                                            }
                                            else
                                            {
                                                // No moves the selection back to the default entry,
                                                // and the invalid profile is not loaded.
                                                SelectedProfileIndex = ComboSelectProfile.Items.IndexOf(strDefaultCombo);
                                            }
                                        }
                                        else
                                        {
                                            this.SaveDisplayProfileData(profilesData.profileName);
                                            SelectedProfileIndex = ComboSelectProfile.Items.IndexOf(profilesData.profileName);
                                        }
                                    }
                                    else
                                    {
                                        // When the combo already sits on the default entry, the
                                        // invalid profile is still loaded into the controls.
                                        // Delete and rename are disabled because the default entry
                                        // cannot be deleted or renamed.
                                        this.appBar.DisableButton(this.deleteButton);
                                        this.appBar.DisableButton(this.renameButton);

                                        this.UpdateDisplayProfileDataToUI(profilesData);
                                    }
                                }
                                else
                                {
                                    //Default Combo
                                    if (ComboSelectProfile.Items.IndexOf(strDefaultCombo) == SelectedProfileIndex)
                                    {
                                        // A valid profile while the combo index equals the default
                                        // entry's index only disables the buttons. The profile is
                                        // not loaded into the UI.
                                        this.appBar.DisableButton(this.deleteButton);
                                        this.appBar.DisableButton(this.renameButton);
                                    }
                                    else
                                    {
                                        this.appBar.EnableButton(this.deleteButton);
                                        this.appBar.EnableButton(this.renameButton);

                                        // Loads the profile into the controls first, so
                                        // CompareProfileDataWithCurrentData can tell whether
                                        // anything differs from the applied state. When nothing
                                        // does, Apply is hidden and Save is disabled.
                                        this.UpdateDisplayProfileDataToUI(profilesData);

                                        bool bIsChanged = this.CompareProfileDataWithCurrentData(profilesData);
                                        if (bIsChanged == false)
                                        {
                                            // Hide Apply if there is no pending change
                                            AnimateApplyButton(Visibility.Collapsed);
                                            saveButton.IsEnabled = false;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                this.appBar.DisableButton(this.deleteButton);
                                this.appBar.DisableButton(this.renameButton);

                                // bSkipUpdate is set by UpdateDisplayProfilesOnApplyFromDTCM. When
                                // it is set, this selection skips OnCancel and
                                // UpdateCurrentSettingsData, and clearing the flag limits the skip
                                // to this one selection.
                                if (bSkipUpdate == false)
                                {
                                    this.OnCancel();
                                    this.UpdateCurrentSettingsData();
                                }
                                else
                                {
                                    bSkipUpdate = false;
                                }
                                // Apply is hidden on both paths, because the default entry stands
                                // for the settings already in effect.
                                AnimateApplyButton(Visibility.Collapsed);

                            }
                            break;
                    }
                }
            }
            else if (ComboSelectProfile.Items.Count == 1)
            {
                // Only the default entry remains, so delete and rename are disabled. The controls
                // are refreshed from current settings and Apply is hidden.
                this.appBar.DisableButton(this.deleteButton);
                this.appBar.DisableButton(this.renameButton);
                this.UpdateCurrentSettingsData();

                AnimateApplyButton(Visibility.Collapsed);
            }
        }

        /// <summary>
        /// Call UI data validation, CreateProfilesToUIData, CreateProfilesDataToService functions
        /// </summary>
        public void btnDisplayProfileSave_Click()
        {
            // Any exception from ValidateAndCreateNewDisplayProfile is written to the console and
            // shown as the ProfilesErrorAdd dialog. It is not rethrown, so the caller never sees
            // the failure.
            try
            {
                ValidateAndCreateNewDisplayProfile();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                string strMessageBoxData = Utils.LoadResource("ProfilesErrorAdd");
                GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, strMessageBoxData, gfxFunc.appName, GfxMessageBoxImage.Error, GfxMessageBoxButton.OK, new List<string> { Utils.LoadResource("OK") });
            }
        }

        /// <summary>
        /// Call DeleteProfile(string profilename) function
        /// </summary>
        /// <param name="profilename"></param>
        public void DeleteProfile(string profilename)
        {
            try
            {
                // Fills the shared profilesData request fields for a registry delete of the
                // display profile named profilename. The method makes no further call, and any
                // exception while setting the fields is swallowed silently.
                wndParent.m_gfxFunc.m_builder.profilesData.uiProfileCategory = (uint)eProfilesUICategory.PROFILES_REGISTRY_PROFILE;
                wndParent.m_gfxFunc.m_builder.profilesData.uiProfileOps = (uint)eProfilesUIOps.PROFILES_REGISTRY_OPS_DELETE;
                wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.uiProfilePreference = (uint)eProfilesPreference.PROFILES_DISPLAY_PROFILE;
                wndParent.m_gfxFunc.m_builder.profilesData.profileName = profilename;
                wndParent.m_gfxFunc.m_builder.profilesData.IsServiceReq = (uint)eEscapeEvent.ESF_Profiles;
                // ProfilesInstance points back at the same object, exactly as in
                // menuItemDeleteDisplayProfile_Click.
                wndParent.m_gfxFunc.m_builder.profilesData.ProfilesInstance = wndParent.m_gfxFunc.m_builder.profilesData;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Delete Display Profile
        /// </summary>
        public void menuItemDeleteDisplayProfile_Click()
        {
            // A delete needs at least one named profile besides the default entry; otherwise the
            // ProfilesErrorNone dialog is shown.
            if (ComboSelectProfile.Items.Count > 1)
            {
                // The default entry itself cannot be deleted; selecting it leads to the
                // ProfilesErrorInvalid dialog.
                if (ComboSelectProfile.Items.IndexOf(Utils.LoadResource("ProfileComboDefault")) != this.SelectedProfileIndex)
                {
                    bool Confirmation = false;
                    bool bDelete = false;

                    // Confirmation is asked only when the bEnableProfilesWarningMsgs preference is
                    // on. With it off, the delete proceeds without any dialog.
                    if (wndParent.m_gfxFunc.m_builder.preferences.bEnableProfilesWarningMsgs == true)
                    {
                        Confirmation = true;
                    }
                    if (Confirmation == true)
                    {
                        GfxMessageBoxResult sResult = GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, Utils.LoadResource("ProfilesDeleteConfirmationMessage"), gfxFunc.appName,
                                                                                        GfxMessageBoxImage.Error, GfxMessageBoxButton.YesNo,
                                                                                        new List<string> { Utils.LoadResource("Yes"), Utils.LoadResource("No") });
                        if (GfxMessageBoxResult.Yes == sResult)
                        {
                            bDelete = true;
                        }
                    }

                    // Proceeds when no confirmation was needed or when the user answered Yes; No
                    // leaves everything unchanged.
                    if ((!Confirmation) || (bDelete == true))
                    {
                        try
                        {
                            // Writes the delete request for the selected combo name into the
                            // shared builder object, setting the same fields DeleteProfile sets.
                            wndParent.m_gfxFunc.m_builder.profilesData.uiProfileCategory = (uint)eProfilesUICategory.PROFILES_REGISTRY_PROFILE;
                            wndParent.m_gfxFunc.m_builder.profilesData.uiProfileOps = (uint)eProfilesUIOps.PROFILES_REGISTRY_OPS_DELETE;
                            wndParent.m_gfxFunc.m_builder.profilesData.displaySettings.uiProfilePreference = (uint)eProfilesPreference.PROFILES_DISPLAY_PROFILE;
                            wndParent.m_gfxFunc.m_builder.profilesData.profileName = this.ProfilesSelectedItem;
                            wndParent.m_gfxFunc.m_builder.profilesData.IsServiceReq = (uint)eEscapeEvent.ESF_Profiles;
                            //additional member pointing to itself introduced for avoiding duplicate function which is similar to Display::ApplyProfilesData()
                            //done because Display:ApplyProfilesData() and RunCommandSync() not public member functions..
                            wndParent.m_gfxFunc.m_builder.profilesData.ProfilesInstance = wndParent.m_gfxFunc.m_builder.profilesData;
                            // If the deleted profile was the last applied one, the record falls
                            // back to the default entry. A later cancel then does not look up a
                            // name that has been removed from the combo.
                            LastAppliedDisplayProfileName = LastAppliedDisplayProfileName == this.ProfilesSelectedItem ? Utils.LoadResource("ProfileComboDefault") : LastAppliedDisplayProfileName;
                            // The combo is rebuilt after the request fields are set. The selection
                            // then moves to the default entry if any items remain.
                            this.UpdateDisplayProfilesCombo();

                            if (ComboSelectProfile.Items.Count > 0)
                            {
                                SelectedProfileIndex = ComboSelectProfile.Items.IndexOf(Utils.LoadResource("ProfileComboDefault"));
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure during delete or refresh is logged and reported with
                            // ProfilesErrorDelete. Fields already written to profilesData are left
                            // as they are.
                            Console.WriteLine(ex.Message);
                            string strMessageBoxData = Utils.LoadResource("ProfilesErrorDelete");
                            GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, strMessageBoxData, gfxFunc.appName, GfxMessageBoxImage.Error, GfxMessageBoxButton.OK, new List<string> { Utils.LoadResource("OK") });
                        }
                    }
                }
                else
                {
                    string strMessageBoxData = Utils.LoadResource("ProfilesErrorInvalid");
                    GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, strMessageBoxData, gfxFunc.appName, GfxMessageBoxImage.Error, GfxMessageBoxButton.OK, new List<string> { Utils.LoadResource("OK") });
                    return;
                }
            }
            else
            {
                string strMessageBoxData = Utils.LoadResource("ProfilesErrorNone");
                GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, strMessageBoxData, gfxFunc.appName, GfxMessageBoxImage.Error, GfxMessageBoxButton.OK, new List<string> { Utils.LoadResource("OK") });
            }
        }

        /// <summary>
        /// Rename Display Profile
        /// </summary>
        public void menuItemRenameDisplayProfile_Click()
        {
            // Exceptions from ValidateAndRenameDisplayProfile are logged and shown as the
            // ProfilesErrorRename dialog, not rethrown.
            try
            {
                ValidateAndRenameDisplayProfile();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                string strMessageBoxData = Utils.LoadResource("ProfilesErrorRename");
                GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, strMessageBoxData, gfxFunc.appName, GfxMessageBoxImage.Error, GfxMessageBoxButton.OK, new List<string> { Utils.LoadResource("OK") });
            }
        }

        /// <summary>
        /// This function update profile select combo with default profile '<Current apply Settings>'
        /// </summary>
        public void UpdateDisplayProfilesOnApplyFromDTCM()
        {
            if (ComboSelectProfile.Items.Count > 0)
            {
                // bSkipUpdate must be set before the selection changes, so the default-entry
                // branch of the selection handler skips OnCancel and UpdateCurrentSettingsData
                // once. With an empty combo, neither the flag nor the selection changes.
                bSkipUpdate = true;
                SelectedProfileIndex = ComboSelectProfile.Items.IndexOf(Utils.LoadResource("ProfileComboDefault"));
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets flag describing if an update is being made in response to an internal event.
        /// </summary>
        public bool IsInternalUpdate
        {
            // Plain backing-field access with no side effects; other code reads the flag to tell
            // internal updates from user actions.
            get { return this._isInternalUpdate; }
            set { this._isInternalUpdate = value; }
        }

        /// <summary>
        /// Gets or sets flag describing if an update is being made in response to an internal event.
        /// Useful for checking during a display configuration change.
        /// </summary>
        public bool IsScalingUpdate
        {
            // Backing field only; setting it triggers nothing here.
            get { return this._isScalingUpdate; }
            set { this._isScalingUpdate = value; }
        }

         /// <summary>
        /// Gets or sets flag describing if an update is being issued by device from UI
        /// </summary>
        public bool IsDeviceUpdate
        {
            // Backing field only; setting it triggers nothing here.
            get { return this._isdeviceUpdate; }
            set { this._isdeviceUpdate = value; }
        }
        #endregion

        #region Private Functions
        private void ShowRestoreDefaultsOption()
        {
            // Shows the restore-defaults button; RemoveRestoreDefaultsOption collapses it again.
            restoreDefaultsButton.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Hide RestoreDefaults Option
        /// </summary>
        private void RemoveRestoreDefaultsOption()
        {
            // Collapsed rather than hidden, so the button takes up no layout space.
            restoreDefaultsButton.Visibility = Visibility.Collapsed;
        }



        /// <summary>
        /// Is Gamma Supported
        /// </summary>
        /// <returns></returns>
        private bool isGammaSupported()
        {
            // Reads bGammaSupport from whatever object instanceColor references at the time of the
            // call.
            return instanceColor.bGammaSupport;
        }
        #endregion
    }
}

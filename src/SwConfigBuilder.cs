using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.IO;
using System.ComponentModel;

using sldtoolboxdata;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Builds configurations for one fastener. Settings.CreateParts picks the mode. In copy mode a
    /// copy of the master is opened, cut down to one configuration, and saved once per solve as its
    /// own part. In master mode configurations are added to the master itself, which is saved once
    /// at the end.
    /// </summary>
    class SwConfigBuilder
    {
        private ToolboxFile _the_fastener;
        private PDMWEUtils _pdm = null;
        private ISldWorks _sldworks_app;
        private IModelDoc2 _moddoc;
        private IPartDoc _partdoc;
        private IConfiguration _current_config;
        private IModelDocExtension _moddoc_Extension;
        private string _current_config_name;
        private string[] _configuration_names;
        private string _master_filename;
        private string _copy_filename;
        private string _error_message;

        /// <summary>
        /// Every part saved in copy mode while copied parts go to the vault. FinishFastener checks
        /// them all in with one call after the copy is closed.
        /// </summary>
        private List<string> _PDMWECheckInFileList;

        private BackgroundWorker _worker_thread;

        // *************************************************
        // Public Methods
        // *************************************************
        public SwConfigBuilder(ToolboxFile theFastener, BackgroundWorker workerThread)
        {
            _the_fastener = theFastener;
            _worker_thread = workerThread;
            // Currently assuming this need not directly encompass both FS and PDMW, could just be PDMW, if for FS, this is a static call, so could put it in FS code
            _pdm = PDMWEInit.InitToPDMWE("");
            _PDMWECheckInFileList = new List<string>();
        }

        /// <summary>
        /// Called by the solver once per solved row; a row with no ConfigElements is skipped. The
        /// order is: pick the configuration, suppress, unsuppress, set properties and dimensions,
        /// pass the spec array, then finish and save.
        /// </summary>
        private void OnSolveAdded(ToolboxSolve theSolve)
        {
            if (theSolve.ConfigElements != null)
            {
                string sPartNumber = String.Empty;
                if (theSolve.PartNumber != null)
                {
                    sPartNumber = theSolve.PartNumber.PartNumberValue;
                }
                if (AddConfig(theSolve.ConfigElements.ConfigName, sPartNumber, theSolve.Comment))
                {
                    // Set suppression
                    // Two-step process, make sure that features that are both
                    // suppressed and resolved at the same time become resolved
                    for (int i = 0; i < theSolve.ConfigElements.ElementCount; i++)
                    {
                        IConfigElement one_element = theSolve.ConfigElements.GetElement(i);
                        ModelFeatureType feature_type = one_element.FeatureType;
                        if (feature_type == ModelFeatureType.Feature)
                        {
                            if (one_element.FeatureValue == "suppressed")
                            {
                                // This condition is always true here, so every listed feature is
                                // suppressed in this pass.
                                SetFeatureSuppression(one_element.FeatureName, one_element.FeatureValue == "suppressed");
                            }
                        }
                    }
                    // This pass runs only after all suppressions, so a feature listed as both
                    // suppressed and resolved ends up unsuppressed. Merging the two loops would
                    // let element order decide.
                    for (int i = 0; i < theSolve.ConfigElements.ElementCount; i++)
                    {
                        IConfigElement one_element = theSolve.ConfigElements.GetElement(i);
                        ModelFeatureType feature_type = one_element.FeatureType;
                        if (feature_type == ModelFeatureType.Feature)
                        {
                            if (one_element.FeatureValue == "resolved")
                            {
                                SetFeatureSuppression(one_element.FeatureName, one_element.FeatureValue == "suppressed");
                            }
                        }
                    }

                    // Set Configurable Parameters
                    bool hasMaterialProperty = false;
                    // The material is only collected here and is applied in FinishConfig. If
                    // several material elements are listed, the last one wins.
                    string materialDatabase = string.Empty;
                    string materialName = string.Empty;

                    // Set Toolbox info
                    // A test has revealed that it is necessary to set the custom properties BEFORE the dimensions
                    // Restructure IConfigElement so that Dimensions are last
                    for (int i = 0; i < theSolve.ConfigElements.ElementCount; i++)
                    {
                        IConfigElement one_element = theSolve.ConfigElements.GetElement(i);
                        switch (one_element.FeatureType)
                        {
                            // Properties and dimensions share one pass, so properties come before
                            // dimensions only if they come first in ConfigElements.
                            case ModelFeatureType.Property:
                                SetCustomPropertyValue(one_element.FeatureName, one_element.FeatureValue);
                                break;

                            case ModelFeatureType.Dimension:
                                SetFeatureDimension(one_element.FeatureName, one_element.FeatureValue);
                                break;

                            case ModelFeatureType.MaterialProperty:
                                materialDatabase = one_element.FeatureName;
                                materialName = one_element.FeatureValue;
                                hasMaterialProperty = true;
                                break;

                            default:
                                break;

                        }
                    }

                    // This must run before FinishConfig, which in copy mode renames the
                    // configuration and saves the file.
                    SetToolBoxPartSpecArray(theSolve);
                    FinishConfig(hasMaterialProperty, materialDatabase, materialName);
                }
            }
        }

        /// <summary>
        /// Returns false with ErrorMesssage set if the document could not be prepared. Otherwise it
        /// returns whether the solver succeeded. FinishFastener runs even when solving failed.
        /// </summary>
        public bool BuildConfigs()
        {
            if (!InitFastener(ref _error_message))
            {
                return false;
            }
            ErrorEnums nResult = _the_fastener.Solver.SolveAllConfigs(_worker_thread, new ToolboxSolver.SolveAddedDelegate(OnSolveAdded));

            FinishFastener();

            // This runs after FinishFastener has released the documents, and passes no worker and
            // no callback.
            _the_fastener.Solver.SolveAllConfigs(null, null);

            return nResult == ErrorEnums.Success;
        }


        /// <summary>
        /// Reports failure as false instead of throwing. Normal also clears every other attribute,
        /// not just read-only.
        /// </summary>
        private bool SetWritableFile(bool bWritable, String sFilename)
        {
            try
            {
                FileAttributes oAttributes;

                if (bWritable)
                {
                    oAttributes = FileAttributes.Normal;
                }
                else
                {
                    oAttributes = FileAttributes.ReadOnly;
                }

                File.SetAttributes(sFilename, oAttributes);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // Note that the code no longer makes any attempts to delete existing configs or unsuppress or otherwise alter pre-existing configs in any way
        public bool InitFastener(ref string sErrorMsg)
        {
            try
            {
                try
                {
                    // The ProgID is pinned to one registered version. A running instance of any
                    // other version is not found and is reported as not running.
                    string sOurVersion = "34";
                    string sProgIDName = "SldWorks.Application." + sOurVersion;
                    _sldworks_app = (ISldWorks)Marshal.GetActiveObject(sProgIDName);
                }
                catch (Exception)
                {
                    sErrorMsg = App.GetResourceString(ResourceStrings.errSolidworksNotRunning);
                    return false;
                }

                // Refuses to work while the user has a command open in the running session.
                if (_sldworks_app.CommandInProgress)
                {
                    sErrorMsg = App.GetResourceString(ResourceStrings.errSolidworksBusy);
                    return false;
                }

                _master_filename = _the_fastener.Filename;

                if (_pdm != null && _pdm.IsValid())
                {
                    long iDisableFlag = 0;
                    // Only copy mode marks the master read-only and passes flag 2; it writes only
                    // to copies. Master mode writes the master, so it passes 0.
                    if (App.Settings.CreateParts)
                    { // If we won't need to write on the master part, mark as readonly in the vault, so it can't be checked out by anyone else while we have it open
                        File.SetAttributes(_master_filename, FileAttributes.ReadOnly);
                        iDisableFlag = 2;
                    }
                    if (!_pdm.GetLatestFile(_master_filename, 0, iDisableFlag, ref sErrorMsg))
                    {
                        sErrorMsg = string.Format(App.GetResourceString(ResourceStrings.errPDMWEFailCheckOutMasterFile), _master_filename);
                        return false;
                    }
                }

                int lErrors = 0;
                int lWarnings = 0;
                if (App.Settings.CreateParts)
                {
                    // Copy master file to copy file and open the copy
                    _copy_filename = App.Settings.copyPartFolder + "\\" + "copy.sldprt";
                    // A leftover read-only copy would make File.Copy throw even with overwrite
                    // set, so its attributes are reset first.
                    if (File.Exists(_copy_filename))
                    {
                        File.SetAttributes(_copy_filename, FileAttributes.Normal);
                    }
                    File.Copy(_master_filename, _copy_filename, true);
                    if (_pdm != null)
                    {
                        // Add the copied part file to the PDM tab file set
                        if (_pdm.IsValid() && _pdm.CopiedPartsInVault)
                        {
                            _pdm.AddAFile(_copy_filename);
                        }
                    }
                    // In copy mode the master is never opened; every change goes to the copy.
                    _moddoc = (IModelDoc2)_sldworks_app.OpenDoc6(_copy_filename, (int)swDocumentTypes_e.swDocPART, (int)swOpenDocOptions_e.swOpenDocOptions_Silent, "", ref lErrors, ref lWarnings);
                }
                else if (SetWritableFile(true, _master_filename))
                {
                    // The master is opened only if its read-only flag could be cleared. Otherwise
                    // _moddoc stays null and the open error below is returned.
                    _moddoc = (IModelDoc2)_sldworks_app.OpenDoc6(_master_filename, (int)swDocumentTypes_e.swDocPART, (int)swOpenDocOptions_e.swOpenDocOptions_Silent, "", ref lErrors, ref lWarnings);
                }
                if (_moddoc == null)
                {
                    sErrorMsg = string.Format(App.GetResourceString(ResourceStrings.errFailOpenMasterFile), _master_filename);
                    return false;
                }

                // A document that is already blocked means another run is working on it.
                if (_moddoc.GetBlockingState() != (int)swBlockingStates_e.swNoBlock)
                {  // Prevent multiple instances of toolbox config program operating simultaneously
                    sErrorMsg = App.GetResourceString(ResourceStrings.errSolidworksBusy);
                    return false;
                }

                if (!App.Settings.CreateParts)
                {
                    // Only master mode blocks the document; FinishFastener resets the block after
                    // saving.
                    _moddoc.SetBlockingState((int)swBlockingStates_e.swModifyBlock);
                }

                // This snapshot is taken once. AddConfig checks names only against it, so
                // configurations added during the run are not in it.
                _configuration_names = (string[])_moddoc.GetConfigurationNames();

                //Leave the active configuration intact for the master builder to speed things up.
                if (App.Settings.CreateParts)
                {
                    // Copy mode keeps only the active configuration and renames it "Default".
                    // FinishConfig renames it for each solve, so every saved part holds exactly
                    // one configuration.
                    string active_config_name = _sldworks_app.GetActiveConfigurationName(_copy_filename);
                    foreach (string config_name in _configuration_names)
                    {
                        if (config_name != active_config_name)
                        {
                            _moddoc.DeleteConfiguration2(config_name);
                        }
                    }

                    _current_config = (IConfiguration)_moddoc.GetActiveConfiguration();
                    _moddoc_Extension = _moddoc.Extension;
                    _current_config.Name = "Default";
                }

                _partdoc = (IPartDoc)_moddoc;
            }
            catch (Exception e)
            {
                sErrorMsg = e.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// In copy mode the single configuration from InitFastener is reused. Returns false only if
        /// there is no configuration to work on.
        /// </summary>
        public bool AddConfig(string sConfigNameNeeded, string sPartNumber, string sComment)
        {
            _current_config_name = sConfigNameNeeded;

            if (!App.Settings.CreateParts)
            {
                bool exists = false;

                foreach (string sConfigName in _configuration_names)
                {
                    // CompareTo is case-sensitive, unlike the property name match in
                    // SetCustomPropertyValue.
                    if (sConfigName.CompareTo(_current_config_name) == 0)
                    {
                        exists = true;
                        break;
                    }
                }

                if (!exists)
                {
                    _current_config = (IConfiguration)_moddoc.AddConfiguration3(_current_config_name, sComment, sPartNumber, 128);
                }

                // The setters that follow use swThisConfiguration, which applies to the active
                // configuration, so the named configuration is shown first.
                if (_moddoc.ShowConfiguration2(_current_config_name))
                {
                    _current_config = (IConfiguration)_moddoc.GetActiveConfiguration();
                }
            }

            if (_current_config == null)
            {
                return false;
            }

            _current_config.Comment = sComment;
            // With no part number the BOM shows the configuration name; otherwise it shows the
            // part number.
            if (string.IsNullOrEmpty(sPartNumber))
            {
                _current_config.UseAlternateNameInBOM = false;
                _current_config.AlternateName = _current_config_name;
            }
            else
            {
                _current_config.AlternateName = sPartNumber;
                _current_config.UseAlternateNameInBOM = true;
            }

            return true;
        }

        public void FinishConfig(bool hasMaterialProperty, string materialDatabase, string materialName)
        {
            if (App.Settings.CreateParts)
            {
                // The reused configuration takes this solve's name just before saving, so the
                // saved part's only configuration is named after the row.
                _current_config.Name = _current_config_name;

                //remove the unnecessary display states.
                Object objConfig = _current_config;
                object[] result = (object[])_sldworks_app.Command(60032, objConfig);
                string currentDisplayState = (string)result[0];
                string[] display_state_names = (string[])_current_config.GetDisplayStates();
                // If no current display state is reported, the first one is kept. All others are
                // deleted, leaving one display state per saved part.
                if (string.IsNullOrEmpty(currentDisplayState))
                {
                    currentDisplayState = display_state_names[0];
                }

                foreach (string display_state_name in display_state_names)
                {
                    if (display_state_name.CompareTo(currentDisplayState) != 0)
                    {
                        _current_config.DeleteDisplayState(display_state_name);
                    }
                }

                string pdmweConfigName = _current_config_name;// Guaranteed unique, always called from within a loop that checks this.FastenerImplementation.LiveConfigName not already in list
                if (hasMaterialProperty)
                {
                    MaterialVisualPropertiesData material_visual_properties = _partdoc.GetMaterialVisualProperties();
                    // This sets the material for the current visualization state, so set to the desired part config before setting the material
                    _partdoc.SetMaterialPropertyName2(pdmweConfigName, materialDatabase, materialName);

                    // get material name
                    material_visual_properties = _partdoc.GetMaterialVisualProperties();
                }

                // The part is named after the configuration, for example "M6x20" saves as
                // "M6x20.sldprt" in the copy folder. Two solves with the same name write to the
                // same file.
                string saveFilePath = PDMWEToolBoxUtils.CleanUpPathForPDMWE(App.Settings.copyPartFolder + "\\" + _current_config_name + ".sldprt");

                if (_pdm != null && _pdm.IsValid() && _pdm.CopiedPartsInVault)
                {
                    // The path is queued whether the file already existed or is new.
                    _PDMWECheckInFileList.Add(saveFilePath);// In this path we cant use the "allow multiple checked out files" flag, so we need to check in all files after closing document
                    // If this part exists in the PDM vault, check it out to write data to it, else skip
                    bool needToAddFileToVault = false;
                    if (System.IO.File.Exists(saveFilePath))
                    {
                        String errMessage = "";// variable used to get error message, ignored, since if we need new file, we aren't retrieving checked out file from vault anyway
                        _pdm.GetLatestFile(saveFilePath,
                            0,
                            2,
                            ref errMessage);
                    }
                    else
                    {
                        // A new file is added to the vault only after SaveAsSilent has created it
                        // on disk.
                        needToAddFileToVault = true;
                    }
                    // Was setting secure stamp so GetToolboxPropertyValue can read the fastener size. Changing to SetIsToolboxFileProperty so that config will be correct when clicking help here from the part
                    // Changing the order as custom properties are getting deleted from the config when assembled into a drawing
                    _moddoc.SaveAsSilent(saveFilePath, true);
                    // The property is written to the saved file, after the save, not to the open
                    // copy.
                    _the_fastener.SetIsToolboxFileProperty("2", saveFilePath);
                    if (needToAddFileToVault)
                    {
                        _pdm.AddAFile(saveFilePath);
                    }
                }
                else
                {
                    // Registry opt-out; the flag defaults to false, so the upgrade runs unless it
                    // is set.
                    TbReg regUpgradeProps = new TbReg("Solidworks Toolbox Browser");
                    bool bDisableAutoUpgradeSilent = false;
                    // UpgradeLegacyCustomProperties throws an exception message box every time if the custom properties are already upgraded or the migration fails.
                    regUpgradeProps.GetBoolValue("DisableToolboxCustomPropAutoUpgrade", ref bDisableAutoUpgradeSilent);
                    if (!bDisableAutoUpgradeSilent)
                    {
                        _moddoc_Extension.UpgradeLegacyCustomProperties(false);
                    }

                    // Was setting secure stamp so GetToolboxPropertyValue can read the fastener size. Changing to SetIsToolboxFileProperty so that config will be correct when clicking help here from the part
                    // Changing the order as custom properties are getting deleted from the config when assembled into a drawing
                    _moddoc.SaveAsSilent(saveFilePath, true);
                    _the_fastener.SetIsToolboxFileProperty("2", saveFilePath);
                    // Outside the vault each generated part is left read-only.
                    SetWritableFile(false, saveFilePath);
                }
            }
            else
            {
                if (hasMaterialProperty)
                {
                    string pdmweConfigName = _current_config_name;// Guaranteed unique, always called from within a loop that checks this.FastenerImplementation.LiveConfigName not already in list
                    MaterialVisualPropertiesData material_visual_properties = _partdoc.GetMaterialVisualProperties();
                    // This sets the material for the current visualization state, so set to the desired part config before setting the material
                    _partdoc.SetMaterialPropertyName2(pdmweConfigName, materialDatabase, materialName);

                    // get material name
                    material_visual_properties = _partdoc.GetMaterialVisualProperties();
                }



                // Release the configuration
                Marshal.ReleaseComObject(_current_config);
            }
        }

        /// <summary>
        /// Copy mode closes and deletes the copy, then checks in every saved part. Master mode
        /// rebuilds, saves, unblocks, closes and checks in the master. The COM references are
        /// released at the end in both modes.
        /// </summary>
        public void FinishFastener()
        {
            if (App.Settings.CreateParts)
            {
                // In copy mode only this single reused configuration remains to release. Master
                // mode already released each one in FinishConfig.
                Marshal.ReleaseComObject(_current_config);
                // CloseDoc is given the file name, not the full path.
                _sldworks_app.CloseDoc(Path.GetFileName(_copy_filename));
                if (_pdm != null && _pdm.IsValid() && _pdm.CopiedPartsInVault)
                {
                    string tmpErrMsg = "";
                    // The temporary copy is removed through the vault before the batch check-in.
                    _pdm.DeleteFile(_copy_filename, ref tmpErrMsg);
                    // Check in all changed parts
                    _pdm.CheckInFileList(ref _PDMWECheckInFileList, ref tmpErrMsg); // Check in all modified parts at once for performance
                }
                else
                {
                    File.SetAttributes(_copy_filename, FileAttributes.Normal);//Set read/write to avoid errors is file write protected
                    File.Delete(_copy_filename);
                }
            }
            else
            {
                // Rebuilding before Save2 makes sure the saved master reflects the new dimensions
                // and suppression states.
                _moddoc.EditRebuild3();
                _moddoc.Save2(true);
                _moddoc.ResetBlockingState();

                _sldworks_app.CloseDoc(Path.GetFileName(_master_filename));
                if (_pdm != null && _pdm.IsValid())
                {
                    string tmpErrMsg = "";
                    _pdm.CheckInFile(_master_filename, true, 0, false, null, ref tmpErrMsg); // Check in flag should have been turned off by closing doc, but call checkin anyway to be certain and release if lock was somehow missed.
                }
            }

            // Release the remaining documents
            Marshal.ReleaseComObject(_moddoc);
            // _partdoc is a cast of _moddoc, but it is released separately.
            Marshal.ReleaseComObject(_partdoc);
            Marshal.ReleaseComObject(_sldworks_app);
        }

        /// <summary>
        /// An unknown feature name is silently skipped. The change applies only to the active
        /// configuration.
        /// </summary>
        public void SetFeatureSuppression(string sFeatureName, bool bSuppress)
        {
            IFeature feature = (IFeature)_partdoc.FeatureByName(sFeatureName);
            if (feature != null)
            {
                int suppress_state = (bSuppress) ? (int)swFeatureSuppressionAction_e.swSuppressFeature : (int)swFeatureSuppressionAction_e.swUnSuppressFeature;
                feature.SetSuppression2(suppress_state, (int)swInConfigurationOpts_e.swThisConfiguration, null);
                Marshal.ReleaseComObject(feature);
            }
        }

        public void SetFeatureDimension(string sFeatureName, string sValue)
        {
            IDimension pDim = (IDimension)_moddoc.Parameter(sFeatureName);
            if (pDim == null)
            {
                return;
            }
            try
            {
                // The value is parsed with en-US rules after decimal commas become points, so
                // "2,5" is 2.5 whatever the machine's culture. A value that cannot be parsed is
                // ignored and the dimension stays unchanged.
                System.Globalization.CultureInfo provider = new CultureInfo("en-US");
                double dDecimalValue = Double.Parse(sValue.Replace(",", "."), provider);
                pDim.SetValue2((double)dDecimalValue, (int)swInConfigurationOpts_e.swThisConfiguration);
            }
            catch (Exception)
            {
            }
            // Reached on both the success path and the parse-failure path.
            Marshal.ReleaseComObject(pDim);
        }

        /// <summary>
        /// Build the SwToolboxPartSpecArray parameter
        /// </summary>
        /// <param name="theSolve">ref to the ToolBoxSolve object</param>
        public void SetToolBoxPartSpecArray(ToolboxSolve theSolve)
        {
            // Slots in fill order: 0 config, 1 part id, 2 config name, 3 grid values, 4 part
            // number, 5 description, 6 to 8 empty, 9 is 2 in copy mode else 0.
            object[] swToolboxPartSpecArray = new object[10];
            swToolboxPartSpecArray[0] = _current_config;

            string sPartID = "";
            _the_fastener.GetPartNumberID(ref sPartID);
            swToolboxPartSpecArray[1] = sPartID;
            if (theSolve.ConfigElements != null)
            {
                swToolboxPartSpecArray[2] = theSolve.ConfigElements.ConfigName;
            }
            else
            {
                swToolboxPartSpecArray[2] = "";
            }

            string sConfigGrid = theSolve.GridValues;
            sConfigGrid = sConfigGrid.Replace('>', (char)30);
            swToolboxPartSpecArray[3] = sConfigGrid;

            if (theSolve.PartNumber != null)
            {
                swToolboxPartSpecArray[4] = theSolve.PartNumber.PartNumberValue;
                swToolboxPartSpecArray[5] = theSolve.PartNumber.Description;

                string sPartNumberDescription = theSolve.PartNumber.Description;
                // The description is also written as the "Description" custom property. An empty
                // description deletes an existing one.
                SetPartNumberDescription(sPartNumberDescription);
            }
            else
            {
                swToolboxPartSpecArray[4] = "";
                swToolboxPartSpecArray[5] = "";
            }

            swToolboxPartSpecArray[6] = "";
            swToolboxPartSpecArray[7] = "";
            swToolboxPartSpecArray[8] = "";
            if (App.Settings.CreateParts)
            {
                swToolboxPartSpecArray[9] = 2;
            }
            else
            {
                swToolboxPartSpecArray[9] = 0;
            }

            _sldworks_app.Command(60030, swToolboxPartSpecArray);

            // Now add the individual Features to the toolbox part
            object[] swpsArray = new object[8];
            // One array is reused for every element. Slots 0, 1 and 7 are fixed, and slots 2 to 6
            // are overwritten on each pass.
            swpsArray[0] = _current_config;
            swpsArray[1] = 0;
            swpsArray[7] = 0;
            for (int i = 0; i < theSolve.ConfigElements.ElementCount; i++)
            {
                IConfigElement one_element = theSolve.ConfigElements.GetElement(i);
                swpsArray[2] = (int)one_element.FeatureType;
                swpsArray[3] = one_element.FeatureName;
                string sFeatureValue = one_element.FeatureValue;
                // Decimal commas become points, for example "2,5" is sent as "2.5".
                sFeatureValue = sFeatureValue.Replace(",", ".");
                swpsArray[4] = sFeatureValue;
                swpsArray[5] = 0.0;
                swpsArray[6] = false;

                switch (one_element.FeatureType)
                {
                    case ModelFeatureType.Dimension:
                        swpsArray[5] = NumberUtil.ConverToDouble(one_element.FeatureValue);
                        swpsArray[6] = !one_element.ConvertUnit;
                        break;

                    case ModelFeatureType.Feature:
                        // For features, slot 4 holds a bool, true when suppressed, instead of the
                        // string value.
                        swpsArray[4] = (one_element.FeatureValue == "suppressed");   //changing to bool
                        break;

                    case ModelFeatureType.Property:
                        break;

                    case ModelFeatureType.MaterialProperty:
                        break;
                }

                _sldworks_app.Command(60028, swpsArray);
            }
        }

        public void SetPartNumberDescription(string sPartNumberDescription)
        {
            SetCustomPropertyValue("Description", sPartNumberDescription);
        }

        /// <summary>
        /// Names match ignoring case. An empty value deletes an existing property and never adds
        /// one. An existing property is only written when its value differs.
        /// </summary>
        public void SetCustomPropertyValue(string sPropertyName, string sPropertyValue)
        {
            ICustomPropertyManager cust_prop_manager = _current_config.CustomPropertyManager;

            bool bFound = false;
            string[] cust_prop_names = (string[])cust_prop_manager.GetNames();
            if (cust_prop_names != null)
            {
                foreach (string cust_prop_name in cust_prop_names)
                {
                    if (String.Compare(sPropertyName, cust_prop_name, true) == 0)
                    {
                        bFound = true;
                        break;
                    }
                }
            }

            if (!bFound)
            {
                if (!string.IsNullOrEmpty(sPropertyValue))
                {
                    cust_prop_manager.Add2(sPropertyName, (int)swCustomInfoType_e.swCustomInfoText, sPropertyValue);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(sPropertyValue))
                {
                    cust_prop_manager.Delete(sPropertyName);
                }
                else if (sPropertyValue.CompareTo(cust_prop_manager.Get(sPropertyName)) != 0)
                {
                    cust_prop_manager.Set(sPropertyName, sPropertyValue);
                }
            }
        }

        /// <summary>
        /// This is null unless the running WPF application is a tbConfigureApp.
        /// </summary>
        private tbConfigureApp App
        {
            get { return System.Windows.Application.Current as tbConfigureApp; }
        }

        public string ErrorMesssage
        {
            get { return _error_message; }
            set { _error_message = value; }
        }
    }
}

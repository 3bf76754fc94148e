/*
 * Holds the toolbox configuration options and exposes them as change-notifying properties for WPF
 * binding. It moves those options between two stores: a database table when global mode is on, or
 * named registry values under the browser key when it is off. The constructor runs Load, which
 * sets defaults and then overwrites them from whichever store is present. Save writes back only
 * after a property setter has called OnPropertyChanged, which sets the shared dirty flag. The
 * smart fastener options choose their store separately from the general options. Generic fastener
 * choices live in a lazily built list that starts with the "Unknown" standard entry, and Save
 * replaces every stored generic entry with the contents of that list.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;
using Microsoft.Win32;
using ToolboxConfiguration.Properties;
using SolidWorks.Interop.sldworks;
using sldtoolboxdata;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Options live in private fields. Public setters route edits through OnPropertyChanged so that
    /// Save knows there is something to write.
    /// </summary>
    public class ToolboxSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// Turning one of these three flags on through its setter clears the other two. Load and
        /// Save map them to create-part mode 0 (configurations), 1 (separate parts) and 2 (parts on
        /// Ctrl-drag).
        /// </summary>
        private bool _create_parts;
        private bool _create_configs;
        private bool _create_parts_on_ctrl_drag;
        /// <summary>
        /// The ShowAs setters append this to a toolbox custom property name before storing it. The
        /// getters remove it when the stored text still names a toolbox custom property and ends
        /// with it.
        /// </summary>
        private string _toolbox_custom_prop_suffix = "_TBX_Cust_Prop";
        /// <summary>
        /// Destination folder for copied parts. Whenever a part-creation mode is on, IsValid
        /// requires it to be non-empty, and also to exist on disk unless Is3DX is true.
        /// </summary>
        private string _copy_part_folder;
        /// <summary>
        /// Each of the three ShowAs fields holds one of three things: a canonical English default
        /// key such as "Description", a custom property name (possibly with the suffix), or
        /// whatever text the store held.
        /// </summary>
        private string _show_as_compname_in_featmgr;
        private string _show_as_desc_in_bom;
        private string _show_as_partnumber_in_bom;
        private bool _allow_duplicate_part_numbers;
        /// <summary>
        /// True when the general options came from, and will be saved to, the SW_ToolboxSettings
        /// table; false means the browser registry key. Load sets it from whether that table
        /// exists.
        /// </summary>
        private bool _global_toolbox_setting_mode;
        /// <summary>
        /// The same choice for the smart fastener options and the SW_SFSettings table, made
        /// independently of the general options.
        /// </summary>
        private bool _global_sf_toolbox_setting_mode;
        /// <summary>
        /// Backs ChangeReadonlyMode, ErrorreadOnlystatus, ChangeAlwaysReadOnlyMode and
        /// ChangeErrorOnReadOnlyMode. The second and fourth of these read its negation.
        /// </summary>
        private bool _change_read_only_mode;
        private SF_WasherMatchMode  _show_washer_sizes;
        private bool _stack_change;
        private bool _length_change;
        /// <summary>
        /// The tolerance and the two lengths stay as text exactly as loaded or typed. Nothing in
        /// this class parses them or checks their range.
        /// </summary>
        private string _washer_tolerance;
        private string _beyond_nut_length;
        private string _into_tapped_hole_length;
        private bool _popup_open = false;
        private bool _bEnableCustomProp;
        /// <summary>
        /// Cache for SubMenuItems; null means it is rebuilt on the next read.
        /// </summary>
        private ObservableCollection<MenuItem> _cSubMenuItems = null;
        /// <summary>
        /// Set by every OnPropertyChanged call and by IsDirty. While it is false, Save returns true
        /// without writing; Save clears it only after every write has succeeded.
        /// </summary>
        private bool _dirty;
        /// <summary>
        /// Null until SmartFastenerGenericSettings is first read. From then on it is the in-memory
        /// copy that Save writes out.
        /// </summary>
        private List<SFGenericSetting> _sf_generic_fasteners = null;
        /// <summary>
        /// Cache for SmartFasteners. It is rebuilt when null, or unconditionally by
        /// updateSmartFasteners.
        /// </summary>
        private ToolboxDirectorySelection iToolboxDirectorySelection;
        
        public ToolboxSettings()
        {
            Load();
            // Load writes fields directly rather than through setters. Resetting the flag here
            // still guarantees that a freshly built instance reports nothing to save.
            _dirty = false;
        }

        /// <summary>
        /// Resets every option to a built-in default, then overwrites the general options from the
        /// database or registry, and the smart fastener options from their own table or registry.
        /// Finally it forces part creation when Is3DX is true. It leaves the dirty flag, the
        /// generic fastener list and the cached UI collections untouched.
        /// </summary>
        internal void Load()
        {
            _create_configs = true;
            _create_parts_on_ctrl_drag = false;
            _create_parts = false;
            // These defaults are localized resource strings, whereas the setters store English
            // keys. Both forms pass through translateEngToCurrentLang when read back.
            _show_as_compname_in_featmgr = App.GetResourceString(ResourceStrings.textFilename);
            _show_as_desc_in_bom = App.GetResourceString(ResourceStrings.textColumnDescription);
            _show_as_partnumber_in_bom = App.GetResourceString(ResourceStrings.textColumnConfigName);
            _show_washer_sizes = SF_WasherMatchMode.WasherUnrestricted ;
            _stack_change = false;
            _length_change = false;
            _washer_tolerance = "20";
            _beyond_nut_length = "2";
            _into_tapped_hole_length = "1.5";
            _copy_part_folder = "";

            // The presence of the table decides global mode. A local-mode Save drops the table, so
            // the choice persists across runs without a separate flag.
            if (App.Database.TableExists("SW_ToolboxSettings"))
            {
                // The record set is disposed when this block ends, so every read from it must
                // happen inside.
                using (var rs = new ToolboxSettingRS(App.Database))
                {
                    _global_toolbox_setting_mode = true;

                    _allow_duplicate_part_numbers = rs.m_lAllowDuplicatePN;
                    _show_as_compname_in_featmgr = rs.m_lShowAsCompNameInFeatMgr;
                    _show_as_desc_in_bom = rs.m_lShowAsDescInBOM;
                    _show_as_partnumber_in_bom = rs.m_lShowAsPartNumInBOM;
                    // Stored naming values may be boolean text. Affirmative text maps to the
                    // localized designation header, negative text maps to the column's own
                    // default, and any other text is kept as is. Example: "TRUE" becomes the
                    // designation header, while "Filename" stays "Filename".
                    if (iIsTrue(_show_as_compname_in_featmgr))
                    {
                        _show_as_compname_in_featmgr = App.GetResourceString(ResourceStrings.textDesignationHeader);
                    }
                    else if (iIsFalse(_show_as_compname_in_featmgr))
                    {
                        _show_as_compname_in_featmgr = App.GetResourceString(ResourceStrings.textFilename);
                    }
                    if (iIsTrue(_show_as_desc_in_bom))
                    {
                        _show_as_desc_in_bom = App.GetResourceString(ResourceStrings.textDesignationHeader);
                    }
                    else if (iIsFalse(_show_as_desc_in_bom))
                    {
                        _show_as_desc_in_bom = App.GetResourceString(ResourceStrings.textColumnDescription);
                    }
                    if (iIsTrue(_show_as_partnumber_in_bom))
                    {
                        _show_as_partnumber_in_bom = App.GetResourceString(ResourceStrings.textDesignationHeader);
                    }
                    else if (iIsFalse(_show_as_partnumber_in_bom))
                    {
                        _show_as_partnumber_in_bom = App.GetResourceString(ResourceStrings.textColumnConfigName);
                    }
                    _change_read_only_mode = rs.m_lWritingReadOnlyDocStatus;
                    int createMode = rs.m_szCreatePartMode;
                    _copy_part_folder = rs.m_szCopyPartFolder;

                    // Mode 0 keeps configurations, 1 switches to separate parts and 2 switches to
                    // parts on Ctrl-drag. Any other number leaves the reset defaults with
                    // configurations on. Example: 2 sets _create_parts_on_ctrl_drag and clears
                    // _create_configs, while _create_parts stays false from the reset above.
                    switch (createMode)
                    {
                        case 0:
                            _create_configs = true;
                            break;
                        case 1:
                            _create_parts = true;
                            _create_configs = false;
                            break;
                        case 2:
                            _create_parts_on_ctrl_drag = true;
                            _create_configs = false;
                            break;
                        default:
                            break;
                    }
                }
            }
            else
            {
                _global_toolbox_setting_mode = false;
                // Registry fallback: the same options are read from named values under the browser
                // key.
                TbReg tbReg = new TbReg("Solidworks Toolbox Browser");
                string strCreatePartMode = "";
                tbReg.GetStringValue("CopyFileDirectory", ref _copy_part_folder);
                // Here the mode is stored as text and converted with Convert.ToInt32, so
                // non-numeric text would make Load throw a FormatException.
                if (tbReg.GetStringValue("CopyFileType", ref strCreatePartMode))
                {
                    switch (Convert.ToInt32(strCreatePartMode))
                    {
                        case 0:
                            _create_configs = true;
                            break;
                        case 1:
                            _create_parts = true;
                            _create_configs = false;
                            break;
                        case 2:
                            _create_parts_on_ctrl_drag = true;
                            _create_configs = false;
                            break;
                        default:
                            break;
                    }
                }

                // The naming values go through the same boolean-text mapping as in the database
                // branch.
                tbReg.GetStringValue("ShowAsCompNameInFeatMgr", ref _show_as_compname_in_featmgr);
                tbReg.GetStringValue("ShowAsDescInBOM", ref _show_as_desc_in_bom);
                tbReg.GetStringValue("ShowAsPartNumInBOM", ref _show_as_partnumber_in_bom);
                if (iIsTrue(_show_as_compname_in_featmgr))
                {
                    _show_as_compname_in_featmgr = App.GetResourceString(ResourceStrings.textDesignationHeader);
                }
                else if (iIsFalse(_show_as_compname_in_featmgr))
                {
                    _show_as_compname_in_featmgr = App.GetResourceString(ResourceStrings.textFilename);
                }
                if (iIsTrue(_show_as_desc_in_bom))
                {
                    _show_as_desc_in_bom = App.GetResourceString(ResourceStrings.textDesignationHeader);
                }
                else if (iIsFalse(_show_as_desc_in_bom))
                {
                    _show_as_desc_in_bom = App.GetResourceString(ResourceStrings.textColumnDescription);
                }
                if (iIsTrue(_show_as_partnumber_in_bom))
                {
                    _show_as_partnumber_in_bom = App.GetResourceString(ResourceStrings.textDesignationHeader);
                }
                else if (iIsFalse(_show_as_partnumber_in_bom))
                {
                    _show_as_partnumber_in_bom = App.GetResourceString(ResourceStrings.textColumnConfigName);
                }
                tbReg.GetBoolValue("AllowPartNumberDuplicates", ref _allow_duplicate_part_numbers);
                // When ReadOnlyFlagDocuments cannot be read, the read-only mode defaults to true.
                // The database branch has no such default and takes the stored value.
                if (!tbReg.GetBoolValue("ReadOnlyFlagDocuments", ref _change_read_only_mode))
                {
                    _change_read_only_mode = true;
                }
            }

            //smart fasteners

            if (App.Database.TableExists("SW_SFSettings"))
            {
                // The smart fastener options come from their own table when it exists, regardless
                // of where the general options came from.
                using (SFSettingsRS rs = new SFSettingsRS(App.Database))
                {
                    _global_sf_toolbox_setting_mode = true;
                    // The stored integer is cast straight to the enum with no range check.
                    _show_washer_sizes = (SF_WasherMatchMode)rs.ShowWasherSizes;
                    // Save writes these as Convert.ToInt32 of the flag, and Convert.ToBoolean maps
                    // any nonzero number back to true.
                    _stack_change = Convert.ToBoolean(rs.StackChange);
                    _length_change = Convert.ToBoolean(rs.LengthChange);
                    _washer_tolerance = rs.WasherTolerance;
                    _beyond_nut_length = rs.BeyondNutLength;
                    _into_tapped_hole_length = rs.IntoTappedHoleLength;
                }
            }
            else
            {
                _global_sf_toolbox_setting_mode = false;
                TbReg tbReg = new TbReg("Solidworks Toolbox Browser");
                int temp = 0;
                // The cast happens only when the value was actually read, so the default washer
                // mode survives a missing registry value.
                if (tbReg.GetIntValue("SmartFastenerShowWasherSizes", ref temp))
                    _show_washer_sizes = (SF_WasherMatchMode)temp;
                tbReg.GetBoolValue("SmartFastenerStackChange", ref _stack_change);
                tbReg.GetBoolValue("SmartFastenerLengthChange", ref _length_change);
                tbReg.GetStringValue("SmartFastenerShowWasherSizesTolPerc", ref _washer_tolerance);
                tbReg.GetStringValue("SmartFastenerBeyondNutLength", ref _beyond_nut_length);
                tbReg.GetStringValue("SmartFastenerIntoTappedHoleLength", ref _into_tapped_hole_length);

            }
            TbReg tbReg1 = new TbReg("General");
            int readoOnly = 0;
            // When Is3DX reports true, part creation is forced on and the other two modes are
            // cleared, overriding whatever was loaded.
            if (readoOnly > 0 || App.ToolboxAccessControl.Is3DX())
            {
                if (_create_parts == false)
                {
                    _create_parts = true;
                    _create_configs = false;
                    _create_parts_on_ctrl_drag = false;
                }
            }
        }

        /// <summary>
        /// Load uses this to decide whether a stored naming value is the affirmative form. The
        /// argument must be non-null because CompareTo is called on it.
        /// </summary>
        private bool iIsTrue(string sValue)
        {
            //This function replaces the previous behavior of 'Int(_show_as_compname_in_featmgr)'
            //where entries "1", "true" and "yes" are all considered True. Any other string is
            //considered false. Also, strings are compared case-insensitively
            if (sValue.CompareTo("1") == 0 ||
                string.Compare(sValue, "Yes", true) == 0 ||
                string.Compare(sValue, "True", true) == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Load consults this only after iIsTrue has failed. Text that matches neither method is
        /// treated as a real column or property name.
        /// </summary>
        private bool iIsFalse(string sValue)
        {
            //This function replaces the previous behavior of '(_show_as_partnumber_in_bom.CompareTo("0") == 0'
            //where entries "0", "false" and "no" are all considered false. Any other string is
            //considered true. E.g. "1" is considered true rather than false. Also, strings are compared case-
            //insensitively
            if (sValue.CompareTo("0") == 0 ||
                string.Compare(sValue, "No", true) == 0 ||
                string.Compare(sValue, "False", true) == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Resolves the generic ("Unknown" standard) fastener to a library file. It first tries the
        /// part number ID of the current setting, and if the library finds nothing, the built-in
        /// default ID. Each read goes back to the library. The result is null if both loads fail or
        /// the loaded object is not a ToolboxFile.
        /// </summary>
        public ToolboxFile GenericSmartFastener
        {
            get
            {
                SFGenericSetting SFSetting = GetGenericSmartFastener();
                sldtoolboxdata.IToolboxFile result = App.ToolboxLibrary.LoadByPartNumberID(SFSetting.PartNumberID);
                if (result == null)
                {
                    SFSetting = getDefaultSmartFastener();
                    result = App.ToolboxLibrary.LoadByPartNumberID(SFSetting.PartNumberID);
                }
                return result as ToolboxFile;
            }
        }

        public string GenericSmartFastenerFilename
        {
            get
            {
                // The null-conditional operator makes an unresolved fastener yield null rather
                // than an exception.
                return GenericSmartFastener?.Filename;
            }
        }
        /// <summary>
        /// Writes to the registry at once, bypassing both the dirty flag and Save. Example:
        /// standard "DIN" with enum 3 writes the value "GenericFastener_DIN###3". A later
        /// local-mode Save deletes every value starting with "GenericFastener", including these.
        /// </summary>
        public void SetSmartFastenerPartNumberID(string sStandardName, int swConstEnum, string sSmartFastenerPartNumberID)
        {
            string tempString = "GenericFastener_" + sStandardName + "###" + swConstEnum.ToString();
            TbReg tbReg1 = new TbReg("Solidworks Toolbox Browser");
            tbReg1.SetValue(tempString, sSmartFastenerPartNumberID);
        }
        /// <summary>
        /// Lookup order: first the per-hole key "GenericFastener_&lt;standard&gt;###&lt;enum&gt;".
        /// If that is absent and a hole part number ID is given, that ID is returned. Otherwise the
        /// per-standard key is read and the last tilde-separated segment of its value is used. If
        /// that is also absent, a built-in screw for the standard is chosen.
        /// </summary>
        public string GetSmartFastenerPartNumberID(string sStandardName, string sHolePartNumberID, int swConstEnum)
        {
            // Returned when the standard name matches none of the cases below.
            string sSmartFastenerPartNumberID = "SHCSCREW_AI_BS_PN";  //A default select screw
            string sTemp = string.Empty;
            string sTempString = "GenericFastener_" + sStandardName + "###" + swConstEnum.ToString();
            TbReg tbReg1 = new TbReg("Solidworks Toolbox Browser");
            if (!tbReg1.GetStringValue(sTempString, ref sTemp))
            {
                if (string.IsNullOrEmpty(sHolePartNumberID))
                {
                    sTempString = "GenericFastener_" + sStandardName;
                    if (!tbReg1.GetStringValue(sTempString, ref sTemp))
                    {

                        // Upper-casing makes this match case-insensitive, so "Ansi Inch" hits the
                        // "ANSI INCH" case.
                        switch (sStandardName.ToUpper())
                        {
                            case "ANSI INCH":
                                sSmartFastenerPartNumberID = "SHCSCREW_AI_BS_PN";
                                break;
                            case "ANSI METRIC":
                                sSmartFastenerPartNumberID = "SHCSCREW_AM_BS_PN";
                                break;
                            case "BSI":
                                sSmartFastenerPartNumberID = "SHCSCREW4762_BSI_BS_PN";
                                break;
                            case "DIN":
                                sSmartFastenerPartNumberID = "SHCSCREW912_DIN_BS_PN";
                                break;
                            case "GB":
                                sSmartFastenerPartNumberID = "GB_FASTENER_BOLTS_TYPE_17";
                                break;
                            case "IS":
                                sSmartFastenerPartNumberID = "IS_BS_SHCS2269_PN";
                                break;
                            case "ISO":
                                sSmartFastenerPartNumberID = "SHCSCREW4762_ISO_BS_PN";
                                break;
                            case "JIS":
                                sSmartFastenerPartNumberID = "SBHSCREW1174_JIS_BS_PN";
                                break;
                            case "KS":
                                sSmartFastenerPartNumberID = "KS_BS_SHSCREW_PN";
                                break;
                            case "AS":
                                sSmartFastenerPartNumberID = "AS_BS_HEX_SOCKET_S_1420_PN";
                                break;
                            default:
                                {
                                    break;
                                }
                        }
                    }
                    else
                    {
                        // Example: "DIN_CATEGORIES~DIN_TYPE_BS~DIN_BS_SHS~SHCSCREW912_DIN_BS_PN"
                        // yields "SHCSCREW912_DIN_BS_PN". Text without '~' is returned whole.
                        string[] temp = sTemp.Split('~');
                        if (temp.Length != 0)
                        {
                            sSmartFastenerPartNumberID = temp[temp.Length - 1];
                        }

                    }
                }
                else
                {
                    // A hole's own part number ID takes priority over the per-standard settings,
                    // but not over an explicit per-hole registry entry.
                    sSmartFastenerPartNumberID = sHolePartNumberID;
                }
            }
            else
            {
                sSmartFastenerPartNumberID = sTemp;
            }

            return sSmartFastenerPartNumberID;


        }
        /// <summary>
        /// Writes edited options back to the store chosen by each mode flag. It returns true
        /// without writing when nothing is dirty. It returns false, with sErrorMessage set, when
        /// validation or a record-set save fails; in that case the dirty flag stays set and an
        /// earlier block may already have been written.
        /// </summary>
        public bool Save(ref string sErrorMessage)
        {
            if (_dirty)
            {
                // Validation runs before any write, so an invalid copy folder leaves both stores
                // untouched.
                if (!IsValid(ref sErrorMessage))
                    return false;

                if (_global_toolbox_setting_mode)
                {
                    using (var rs = new ToolboxSettingRS(App.Database))
                    {
                        rs.m_lAllowDuplicatePN = _allow_duplicate_part_numbers;
                        rs.m_lShowAsCompNameInFeatMgr = _show_as_compname_in_featmgr;
                        rs.m_lShowAsDescInBOM = _show_as_desc_in_bom;
                        rs.m_lShowAsPartNumInBOM = _show_as_partnumber_in_bom;
                        rs.m_lWritingReadOnlyDocStatus = _change_read_only_mode;
                        rs.m_szCopyPartFolder = _copy_part_folder;

                        // Set copy part folder to empty copy folder if we are 3DSearch mode
                        if (App.ToolboxAccessControl.Is3DX() || App.ToolboxAccessControl.isUES())
                        {
                            // Only the stored column is blanked; _copy_part_folder keeps its value
                            // in memory.
                            rs.m_szCopyPartFolder = "";
                        }

                        // Later checks override earlier ones, so when more than one flag is set,
                        // Ctrl-drag wins over parts, which wins over configurations. When no flag
                        // is set, the mode field is not assigned here.
                        if (_create_configs)
                            rs.m_szCreatePartMode = 0;
                        if (_create_parts)
                            rs.m_szCreatePartMode = 1;
                        if (_create_parts_on_ctrl_drag)
                            rs.m_szCreatePartMode = 2;
                        if (!rs.Save(ref sErrorMessage))
                            return false;
                    }
                }
                else
                {
                    //delete database tabel(s), if present
                    string result = "";
                    // Saving in local mode removes the global table, so the next Load also reads
                    // from the registry.
                    if (App.Database.TableExists("SW_ToolboxSettings"))
                    {
                        App.Database.ExecuteSQL("drop table [sw_toolboxsettings]", ref result);
                    }
                    TbReg tbReg1 = new TbReg("Solidworks Toolbox Browser");
                    // Uses the same precedence as the database branch, except that 0 is written
                    // when no flag is set.
                    int createPartMode = 0;
                    if (_create_configs)
                        createPartMode = 0;
                    if (_create_parts)
                        createPartMode = 1;
                    if (_create_parts_on_ctrl_drag)
                        createPartMode = 2;
                    tbReg1.SetValue("CopyFileType", createPartMode);
                    tbReg1.SetValue("CopyFileDirectory", _copy_part_folder);
                    tbReg1.SetValue("ShowAsCompNameInFeatMgr", _show_as_compname_in_featmgr);
                    tbReg1.SetValue("ShowAsDescInBOM", _show_as_desc_in_bom);
                    tbReg1.SetValue("ShowAsPartNumInBOM", _show_as_partnumber_in_bom);
                    tbReg1.SetValue("AllowPartNumberDuplicates", _allow_duplicate_part_numbers);
                    tbReg1.SetValue("ReadOnlyFlagDocuments", _change_read_only_mode);

                }

                // Save SF Settings
                if (_global_sf_toolbox_setting_mode)
                {
                    using (SFSettingsRS rs = new SFSettingsRS(App.Database))
                    {
                        rs.ShowWasherSizes = (int)_show_washer_sizes;
                        rs.StackChange = Convert.ToInt32(_stack_change);
                        rs.LengthChange = Convert.ToInt32(_length_change);
                        rs.WasherTolerance = _washer_tolerance;
                        rs.BeyondNutLength = _beyond_nut_length;
                        rs.IntoTappedHoleLength = _into_tapped_hole_length;
                        if (!rs.Save(ref sErrorMessage))
                            return false;
                    }
                    // The stored generic rows are cleared and rewritten from the in-memory list.
                    // Reading SmartFastenerGenericSettings here builds the list if it was never
                    // read, so it then yields the "Unknown" entry.
                    SFGenericsRS _genericSettingsRS = new SFGenericsRS(App.Database);
                    _genericSettingsRS.ClearAll();
                    foreach (SFGenericSetting setting in SmartFastenerGenericSettings)
                    {
                        _genericSettingsRS.AddNew();
                        _genericSettingsRS.Standard = setting.Standard;
                        _genericSettingsRS.GenericSettings = setting.DelimitedString;
                        _genericSettingsRS.Update();
                    }

                }
                else
                {
                    //Remove SF Global Settings
                    string result = "";
                    // Mirrors the general options: saving smart fasteners in local mode drops the
                    // SW_SFSettings table so that Load falls back to the registry.
                    if (App.Database.TableExists("SW_SFSettings"))
                    {
                        App.Database.ExecuteSQL("drop table [sw_sfsettings]",ref result);
                    }

                    // Save SF settings locally
                    TbReg tbReg1 = new TbReg("Solidworks Toolbox Browser");
                    tbReg1.SetValue("SmartFastenerShowWasherSizes", (int)_show_washer_sizes);
                    tbReg1.SetValue("SmartFastenerStackChange", Convert.ToInt32(_stack_change));
                    tbReg1.SetValue("SmartFastenerLengthChange", Convert.ToInt32(_length_change));
                    tbReg1.SetValue("SmartFastenerShowWasherSizesTolPerc", _washer_tolerance);
                    tbReg1.SetValue("SmartFastenerBeyondNutLength", _beyond_nut_length);
                    tbReg1.SetValue("SmartFastenerIntoTappedHoleLength", _into_tapped_hole_length);
                    
                    // Every value whose name starts with "GenericFastener" is removed, including
                    // the per-hole "###" keys, before one value per standard is written back.
                    RegistryKey reg = tbReg1.GetKey();
                    foreach (string value in reg.GetValueNames())
                    {
                        if (value.StartsWith("GenericFastener"))
                            reg.DeleteValue(value);
                    }
                    if (SmartFastenerGenericSettings != null)
                    {
                        foreach (SFGenericSetting setting in SmartFastenerGenericSettings)
                        {
                            // Example: a setting for standard "ISO" is written as the value
                            // "GenericFastener_ISO", holding that setting's delimited string.
                            tbReg1.SetValue("GenericFastener_" + setting.Standard, setting.DelimitedString);
                        }
                    }
                }
                // Reached only when every write above has succeeded.
                _dirty = false;
            }
            return true;
        }


        /// <summary>
        /// Test helper that applies a fixed set of values through the public properties, creates
        /// the copy folder and saves. The result of Save is not checked. The method returns false
        /// only when an exception occurs, after logging its message to sw.
        /// </summary>
        private bool setCustom(StreamWriter sw)
        {
            try
            {
                string msg = "";
                ShowHelpPanel1 = false;
                CreateParts = true;
                CreateConfigs = false;
                // The folder has to exist before Save, because otherwise IsValid rejects a missing
                // copy folder when parts are created.
                System.IO.Directory.CreateDirectory("C:\\junk2");
                copyPartFolder = "C:\\junk2";
                AllowDuplicatePartNumbers = false;
                WasherMatchExact = true;
                BeyondNutLength = "20";
                this.Save(ref msg);
                return true;
            }
            catch (System.Exception err)
            {
                sw.WriteLine("Error in setting standards " + err.Message);
                return false;
            }

        }

        /// <summary>
        /// Compares each property with the value setCustom applied, logs the first mismatch with
        /// the given label and returns false. ShowHelpPanel1 is read from the registry; the other
        /// properties come from the in-memory fields.
        /// </summary>
        private bool checkCustom(StreamWriter sw, string local)
        {

            if (ShowHelpPanel1 == true)
            {
                sw.WriteLine(local + " Help Panel not correctly saved");
                return false;

            }
            if (CreateParts != true)
            {
                sw.WriteLine(local + " Create Parts Option not correctly saved");
                return false;
            }
            if (copyPartFolder != "C:\\junk2")
            {
                sw.WriteLine(local + " Copy Parts Folder not correctly saved");
                return false;
            }
            if (AllowDuplicatePartNumbers == true)
            {
                sw.WriteLine(local + " Duplicate parts opotion not correctly saved");
                return false;
            }
            if (WasherMatchExact != true)
            {
                sw.WriteLine(local + " Exact Match washers setting not correctly saved");
                return false;
            }
            if (BeyondNutLength != "20")
            {
                sw.WriteLine(local + " Beyond nut length not correctly saved");
                return false;
            }
            return true;

        }

        /// <summary>
        /// Save the configuation settings and read them back in. Used for debugging purposes only
        /// </summary>
        /// <param name="sw">Logging file</param>
        internal bool test(StreamWriter sw)
        {
            bool result = true;

            // Switching modes through the properties calls OnPropertyChanged, which marks the
            // instance dirty so that the following Save actually writes.
            LocalToolboxSettings = false;
            GlobalToolboxSettings = true;
            result = setCustom(sw);
            // The && chain short-circuits, so a failure in the global pass also skips the local
            // pass.
            result = result && checkCustom(sw,"On Global");
            GlobalToolboxSettings = false;
            LocalToolboxSettings = true;
            result = result && setCustom(sw);
            result = result && checkCustom(sw, "On Local");
            return result;

        }


        /// <summary>
        /// Reads and writes the registry directly on every access, regardless of global mode and
        /// without marking the settings dirty. The local starts as true, and that is the result
        /// whenever the registry read leaves it unchanged.
        /// </summary>
        public bool ShowHelpPanel1
        {
            get
            {
                TbReg reg = new TbReg("Solidworks Toolbox Browser");
                bool val = true;
                reg.GetBoolValue("ShowHelpPanel1", ref val);
                return val;
            }
            set
            {
                TbReg reg = new TbReg("Solidworks Toolbox Browser");
                reg.SetValue("ShowHelpPanel1", value);
            }
        }

        /// <summary>
        /// Same direct registry access as ShowHelpPanel1, using its own value name.
        /// </summary>
        public bool ShowHelpPanel2
        {
            get
            {
                TbReg reg = new TbReg("Solidworks Toolbox Browser");
                bool val = true;
                reg.GetBoolValue("ShowHelpPanel2", ref val);
                return val;
            }
            set
            {
                TbReg reg = new TbReg("Solidworks Toolbox Browser");
                reg.SetValue("ShowHelpPanel2", value);
            }
        }

        /// <summary>
        /// Only the part-creation modes need a copy folder. The folder must be non-empty, and must
        /// exist on disk unless Is3DX is true; configuration mode always passes. Example: parts on
        /// Ctrl-drag with an empty folder returns false with errCopyPartFolderEmpty.
        /// </summary>
        public bool IsValid(ref string sErrorMessage)
        {

            if (_create_parts || _create_parts_on_ctrl_drag)
            {
                if (string.IsNullOrEmpty(_copy_part_folder))
                {
                    sErrorMessage = App.GetResourceString(ResourceStrings.errCopyPartFolderEmpty);
                    return false;
                }
                if (!System.IO.Directory.Exists(_copy_part_folder) && !App.ToolboxAccessControl.Is3DX())
                {
                    sErrorMessage = App.GetResourceString(ResourceStrings.errCopyPartFolderDoesNotExist);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Setting true clears the other two modes. Setting false clears only this flag, which can
        /// leave all three off. Nothing happens when the value is unchanged. It raises
        /// UICopyPartFolderEnabled rather than its own name, and that call still marks the settings
        /// dirty.
        /// </summary>
        public bool CreateParts
        {
            get
            {
                return _create_parts;
            }
            set
            {
                if (_create_parts != value)
                {
                    _create_parts = value;
                    if (_create_parts)
                    {
                        _create_configs = _create_parts_on_ctrl_drag = false;
                    }
                    OnPropertyChanged("UICopyPartFolderEnabled");
                }
            }
        }
        public bool CreateConfigs
        {
            get
            {
                return _create_configs;
            }
            set
            {
                if (_create_configs != value)
                {
                    _create_configs = value;
                    if (_create_configs)
                    {
                        _create_parts = _create_parts_on_ctrl_drag = false;
                    }
                    OnPropertyChanged("UICopyPartFolderEnabled");
                }
            }
        }
        /// <summary>
        /// Unlike the other two mode setters, this one has no equality check, so every assignment
        /// raises a notification and marks the settings dirty.
        /// </summary>
        public bool CreatePartsOnCtrlDrag
        {
            get
            {
                return _create_parts_on_ctrl_drag;
            }
            set
            {
                _create_parts_on_ctrl_drag = value;
                if (_create_parts_on_ctrl_drag)
                {
                    _create_configs = _create_parts = false;
                }
                OnPropertyChanged("UICopyPartFolderEnabled");
            }
        }
        /// <summary>
        /// Neither an equality check nor validation happens here; IsValid checks the folder at Save
        /// time.
        /// </summary>
        public string copyPartFolder
        {
            get { return _copy_part_folder; }
            set 
            {
                _copy_part_folder = value; 
                OnPropertyChanged("copyPartFolder"); 
            }

        }
        /// <summary>
        /// Setting to set if copy folder ui should be enable
        /// </summary>
        public bool UICopyPartFolderEnabled
        {
            // There is no backing field and the value is recomputed on every read, which is why
            // the mode setters raise this name.
            get
            {
                // Lets create configs don't allow user to change current state
                if (_create_configs)
                {
                    
                    return false;
                }
                tbConfigureApp app = (tbConfigureApp)Application.Current;
                return App.ToolboxAccessControl.UiAllowConfigureSettings;
            }
        }
        /// <summary>
        /// True when the text equals one of the five localized default column names in the current
        /// language. CompareTo is culture-sensitive, and the text must be non-null.
        /// </summary>
        internal bool isDefaultMenuItem(String value)
        {
            bool isDefault = false;
            // get that user string for the create name for part, assembly and config
            if (value.CompareTo(App.GetResourceString(ResourceStrings.textFilename)) == 0 ||
                 value.CompareTo(App.GetResourceString(ResourceStrings.textColumnDescription)) == 0 ||
                               value.CompareTo(App.GetResourceString(ResourceStrings.textDesignationHeader)) == 0 ||
                                                             value.CompareTo(App.GetResourceString(ResourceStrings.textColumnPartNumber)) == 0 ||
                                                                                           value.CompareTo(App.GetResourceString(ResourceStrings.textColumnConfigName)) == 0)
            {
                isDefault = true;
            }

            return isDefault;
        }
        /// <summary>
        /// True when the text is not a default column name and equals the name of a custom property
        /// on the toolbox directory whose TriStateApplied is true or null and whose Definition is
        /// set. A missing library or directory gives false.
        /// </summary>
        internal bool isToolboxCustomProperty(String value)
        {
            bool isCustomProp = false;
            if (!isDefaultMenuItem(value) && App.ToolboxLibrary != null && App.ToolboxLibrary.ToolboxDirectory != null )
            {
                ObservableCollection<CustomPropertyApplication> columns = ((sldtoolboxdata.ToolboxItemBase)App.ToolboxLibrary.ToolboxDirectory).CustomProperties;
                if (columns != null)
                {                    
                    foreach (CustomPropertyApplication col in columns)
                    {
                        if (col != null)
                        {
                            bool? tristate = col.TriStateApplied;
                            if (!(tristate == false)) //  Note: we want to hide any set to False or invisible
                            {
                                if (col.Definition != null)
                                {
                                    if (value.CompareTo(col.Name) == 0)
                                    {
                                        isCustomProp = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

            }

            return isCustomProp;
        }
        /// <summary>
        /// Maps a localized default column name to the fixed English key stored in the settings, so
        /// stored values stay the same whatever UI language wrote them. Any other text passes
        /// through unchanged.
        /// </summary>
        internal string getEnglishTranslation(String value)
        {
            string englishOne = "";
            //First see if its one of the defaults
            if (value.CompareTo(App.GetResourceString(ResourceStrings.textFilename)) == 0)
            {
                englishOne = "Filename";
            }
            else if (value.CompareTo(App.GetResourceString(ResourceStrings.textColumnDescription)) == 0)
            {
                englishOne = "Description";
            }
            else if (value.CompareTo(App.GetResourceString(ResourceStrings.textDesignationHeader)) == 0)
            {
                englishOne = "Designation";
            }
            else if (value.CompareTo(App.GetResourceString(ResourceStrings.textColumnPartNumber)) == 0)
            {
                englishOne = "Part Number";
            }
            else if (value.CompareTo(App.GetResourceString(ResourceStrings.textColumnConfigName)) == 0)
            {
                englishOne = "Configuration Name";
            }
            else
            {
                //Just set it as is
                englishOne = value;
            }

            return englishOne;
        }
        /// <summary>
        /// Inverse of getEnglishTranslation: turns a stored English key back into the current
        /// language's resource string. Text that is not one of the five keys, such as a custom
        /// property name, is returned unchanged.
        /// </summary>
        internal string translateEngToCurrentLang(String value)
        {
            string currentLang = "";
            //First see if its one of the defaults
            if (value.CompareTo("Filename") == 0)
            {
                currentLang = App.GetResourceString(ResourceStrings.textFilename);
            }
            else if (value.CompareTo("Description") == 0)
            {
                currentLang = App.GetResourceString(ResourceStrings.textColumnDescription);
            }
            else if (value.CompareTo("Designation") == 0)
            {
                currentLang = App.GetResourceString(ResourceStrings.textDesignationHeader);
            }
            else if (value.CompareTo("Part Number") == 0)
            {
                currentLang = App.GetResourceString(ResourceStrings.textColumnPartNumber);
            }
            else if (value.CompareTo("Configuration Name") == 0)
            {
                currentLang = App.GetResourceString(ResourceStrings.textColumnConfigName);
            }
            else
            {
                //Just set it as is
                currentLang = value;
            }

            return currentLang;
        }

        /// <summary>
        /// A plain flag with no notification and no effect on the dirty flag.
        /// </summary>
        public bool EnableCustomProp
        {
            get
            {
                return _bEnableCustomProp;
            }
            set
            {//Should always update
                _bEnableCustomProp = value; 
            }
        }

        /// <summary>
        /// Built once using the same custom-property filter as isToolboxCustomProperty, with one
        /// DropDownMenuItem per property name. Later changes to the directory's properties appear
        /// only after the setter replaces the collection; assigning null makes the next read
        /// rebuild it.
        /// </summary>
        public ObservableCollection<MenuItem> SubMenuItems
        {
            get
            {
                if (_cSubMenuItems == null)
                {
                    _cSubMenuItems = new ObservableCollection<MenuItem>();
                    if (App.ToolboxLibrary != null && App.ToolboxLibrary.ToolboxDirectory != null)
                    {
                        ObservableCollection<CustomPropertyApplication> columns = ((sldtoolboxdata.ToolboxItemBase)App.ToolboxLibrary.ToolboxDirectory).CustomProperties;
                        if (columns != null)
                        {
                            foreach (CustomPropertyApplication col in columns)
                            {
                                if (col != null)
                                { 
                                    
                                    bool? tristate = col.TriStateApplied;
                                    if (!(tristate == false)) //  Note: we want to hide any set to False or invisible
                                    {
                                        if (col.Definition != null)
                                        {
                                            // The header is the raw property name, without the
                                            // suffix that the ShowAs setters add when such a name
                                            // is chosen.
                                            MenuItem submenuitem = new DropDownMenuItem { Header = col.Name };
                                            _cSubMenuItems.Add(submenuitem);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return _cSubMenuItems;
            }
            set
            {
                _cSubMenuItems = value;
            }
        }
        /// <summary>
        /// The getter turns the stored English key into the current-language name. It drops the
        /// suffix only when the translated text both names a toolbox custom property and ends with
        /// the suffix. The setter does the reverse, and every assignment raises a notification and
        /// marks the settings dirty.
        /// </summary>
        public string ShowAsCompNameInFeatMgr
        {
            get 
            {
                //See if this is a default or a current custom property
                String val = _show_as_compname_in_featmgr;
                // Need to map the return values so we don't get chicken and egg if a language is truned on or off                
                val = translateEngToCurrentLang(val);
                // Example: a stored "Description" reads back as the current language's description
                // column name; it is not a custom property, so it is returned as translated.
                if (isToolboxCustomProperty(val) && val.EndsWith(_toolbox_custom_prop_suffix))
                {
                    // it is so show with out suffix tag
                    int startIndx = val.IndexOf(_toolbox_custom_prop_suffix);
                    val = val.Remove(startIndx, _toolbox_custom_prop_suffix.Length);
                }
                return val;
                
            }
            set 
            {
                String vVal = value;
                // Example: the localized Filename string is stored as "Filename", and a toolbox
                // custom property "Material" is stored as "Material_TBX_Cust_Prop". Any other text
                // is stored unchanged.
                if (isDefaultMenuItem(vVal) == true)
                {
                    // Convert to English for later on easy comparison only if its a default
                    vVal = getEnglishTranslation(vVal);
                }
                else
                {
                    //If one of the toolbox custom properties then add suffix on which we strip off above
                    if (isToolboxCustomProperty(vVal) && !vVal.EndsWith(_toolbox_custom_prop_suffix)) // && not already includes suffix
                    {
                        //Add the suffix but without any conflicts with other solidworks properities that have
                        // the same name but now are in the toolbox dir as well
                        vVal = vVal + _toolbox_custom_prop_suffix;
                    }
                }
                
                _show_as_compname_in_featmgr = vVal;
                OnPropertyChanged("ShowAsCompNameInFeatMgr"); 
            }
        }
        /// <summary>
        /// Same conversions as ShowAsCompNameInFeatMgr, applied to the BOM part-number field.
        /// </summary>
        public string ShowAsPartNumInBOM
        {
            get 
            { 
                String val = _show_as_partnumber_in_bom;
                // Need to map the return values so we don't get chicken and egg if a language is truned on or off
                val = translateEngToCurrentLang(val);
                if (isToolboxCustomProperty(val) && val.EndsWith(_toolbox_custom_prop_suffix))
                {
                    // it is so show with out suffix tag
                    int startIndx = val.IndexOf(_toolbox_custom_prop_suffix);
                    val = val.Remove(startIndx, _toolbox_custom_prop_suffix.Length);
                }
                return val; 
            }
            set 
            { 
                String vVal = value;
                if (isDefaultMenuItem(vVal) == true)
                {
                    // Convert to English for later on easy comparison
                    vVal = getEnglishTranslation(vVal);
                }
                else
                {
                    //If one of the toolbox custom properties then add suffix on which we strip off above
                    if (isToolboxCustomProperty(vVal) && !vVal.EndsWith(_toolbox_custom_prop_suffix)) // && not already includes suffix
                    { 
                        //Add the suffix but without any conflicts with other solidworks properities that have
                        // the same name but now are in the toolbox dir as well
                        vVal = vVal + _toolbox_custom_prop_suffix;
                    }
                }
                _show_as_partnumber_in_bom = vVal; OnPropertyChanged("ShowAsPartNumInBOM"); 
            }
        }
        /// <summary>
        /// Same conversions as ShowAsCompNameInFeatMgr, applied to the BOM description field.
        /// </summary>
        public string ShowAsDescInBOM
        {
            get { 
                String val = _show_as_desc_in_bom;
                // Need to map the return values so we don't get chicken and egg if a language is truned on or off
                val = translateEngToCurrentLang(val);
                if (isToolboxCustomProperty(val) && val.EndsWith(_toolbox_custom_prop_suffix))
                {
                    // it is so show with out suffix tag
                    int startIndx = val.IndexOf(_toolbox_custom_prop_suffix);
                    val = val.Remove(startIndx, _toolbox_custom_prop_suffix.Length);
                }
                return val; }
            set 
            { 
                String vVal = value;
                if (isDefaultMenuItem(vVal) == true)
                {
                    // Convert to English for later on easy comparison
                    vVal = getEnglishTranslation(vVal);
                }
                else
                {
                    //If one of the toolbox custom properties then add suffix on which we strip off above
                    if (isToolboxCustomProperty(vVal) && !vVal.EndsWith(_toolbox_custom_prop_suffix)) // && not already includes suffix
                    { 
                        //Add the suffix but without any conflicts with other solidworks properities that have
                        // the same name but now are in the toolbox dir as well
                        vVal = vVal + _toolbox_custom_prop_suffix;
                    }
                }
                _show_as_desc_in_bom = vVal; OnPropertyChanged("ShowAsDescInBOM"); 
            }
        }
        /// <summary>
        /// Selects where Save writes the general options; switching to local and then saving drops
        /// the SW_ToolboxSettings table. Only this property's name is raised, not
        /// LocalToolboxSettings.
        /// </summary>
        public bool GlobalToolboxSettings
        {
            get
            {
                return _global_toolbox_setting_mode;
            }
            set
            {
                if (_global_toolbox_setting_mode != value)
                {
                    _global_toolbox_setting_mode = value;
                    OnPropertyChanged("GlobalToolboxSettings");
                }
            }
        }

        /// <summary>
        /// Inverse view of the same field. It raises only its own name.
        /// </summary>
        public bool LocalToolboxSettings
        {
            get
            {
                return !_global_toolbox_setting_mode;
            }
            set
            {
                if (_global_toolbox_setting_mode != !value)
                {
                    _global_toolbox_setting_mode = !value;
                    OnPropertyChanged("LocalToolboxSettings");
                }
            }
        }
        
        /// <summary>
        /// The same pair of views for the smart fastener store, where a local save drops
        /// SW_SFSettings.
        /// </summary>
        public bool GlobalSFSettings
        {
            get
            {
                return _global_sf_toolbox_setting_mode;
            }
            set
            {
                if (_global_sf_toolbox_setting_mode != value)
                {
                    _global_sf_toolbox_setting_mode = value;
                    OnPropertyChanged("GlobalSFSettings");
                }
            }
        }

        public bool LocalSFSettings
        {
            get
            {
                return !_global_sf_toolbox_setting_mode;
            }
            set
            {
                if (_global_sf_toolbox_setting_mode != !value)
                {
                    _global_sf_toolbox_setting_mode = !value;
                    OnPropertyChanged("LocalSFSettings");
                }
            }
        }

        /// <summary>
        /// There is no equality check, so assigning the same value still marks the settings dirty.
        /// </summary>
        public bool AllowDuplicatePartNumbers
        {
            get { return _allow_duplicate_part_numbers; }
            set
            {
                _allow_duplicate_part_numbers = value;
                OnPropertyChanged("AllowDuplicatePartNumbers");
            }
        }
        /// <summary>
        /// Also raises ErrorreadOnlystatus, because that property reads the negation of the same
        /// field.
        /// </summary>
        public bool ChangeReadonlyMode
        {
            get { return _change_read_only_mode; }
            set
            {
                _change_read_only_mode = value;
                OnPropertyChanged("ChangeReadonlyMode");
                OnPropertyChanged("ErrorreadOnlystatus");
            }
        }

        /// <summary>
        /// The setter changes the field without a notification or the dirty flag. A change made
        /// only through it is therefore not saved unless something else marks the settings dirty.
        /// </summary>
        public bool ErrorreadOnlystatus
        {
            get { return !_change_read_only_mode; }
            set
            {
                _change_read_only_mode = !value;
            }
        }

        /// <summary>
        /// The single notification path. It marks the instance dirty before notifying, so handlers
        /// of either event see IsDirty as true. SettingsChanged fires first, then PropertyChanged.
        /// </summary>
        protected virtual void OnPropertyChanged(string info)
        {
            _dirty = true;
            if (SettingsChanged != null)
                SettingsChanged();
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }
        /// <summary>
        /// Lets other code raise a notification for any name; doing so also marks the settings
        /// dirty.
        /// </summary>
        internal void RefreshProperty(String p)
        {
            OnPropertyChanged(p);
        }

        /// <summary>
        /// The three washer-match properties act as one choice over _show_washer_sizes. Assigning
        /// true selects that mode, assigning false does nothing, and each raises only its own name.
        /// </summary>
        public bool WasherMatchExact
        {
            get { return (_show_washer_sizes == SF_WasherMatchMode.WasherExactMatch); }
            set { if (value)
            {
                _show_washer_sizes = SF_WasherMatchMode.WasherExactMatch;
                OnPropertyChanged("WasherMatchExact");
            }
            }
        }
     
        public bool WasherMatchGreaterThanTolerance
        {
            get { return (_show_washer_sizes == SF_WasherMatchMode.WasherGreaterThanTol); }
            set
            {
                if (value)
                {
                    _show_washer_sizes = SF_WasherMatchMode.WasherGreaterThanTol;
                    OnPropertyChanged("WasherMatchGreaterThanTolerance");
                }
            }
        }
        public bool WasherMatchUnrestricted
        {
            get { return (_show_washer_sizes == SF_WasherMatchMode.WasherUnrestricted); }
            set
            {
                if (value)
                {
                    _show_washer_sizes = SF_WasherMatchMode.WasherUnrestricted;
                    OnPropertyChanged("WasherMatchUnrestricted");
                }
            }
        }
        /// <summary>
        /// These setters accept any value, raise their own name and mark the settings dirty on
        /// every assignment, even when the value is unchanged.
        /// </summary>
        public bool StackChange
        {
            get
            {
                return _stack_change;
            }
            set
            {
                _stack_change = value;
                OnPropertyChanged("StackChange");
            }
        }
        public bool LengthChange
        {
            get
            {
                return _length_change;
            }
            set
            {
                _length_change = value;
                OnPropertyChanged("LengthChange");
            }
        }
        public string WasherTolerance
        {
            get
            {
                return _washer_tolerance;
            }
            set
            {
                _washer_tolerance = value;
                OnPropertyChanged("WasherTolerance");
            }
        }
        public string BeyondNutLength
        {
            get
            {
                return _beyond_nut_length;
            }
            set
            {
                _beyond_nut_length = value;
                OnPropertyChanged("BeyondNutLength");
            }
        }
        public string IntoTappedHoleLength
        {
            get
            {
                return _into_tapped_hole_length;
            }
            set
            {
                _into_tapped_hole_length = value;
                OnPropertyChanged("IntoTappedHoleLength");
            }
        }
        
        /// <summary>
        /// Linear search of the in-memory list by standard name; returns null when no entry
        /// matches. Reading the list may first build it with the "Unknown" entry.
        /// </summary>
        public SFGenericSetting GetSFSettingForStandard(HwStandard stdIn)
        {
            foreach (SFGenericSetting setting in SmartFastenerGenericSettings)
            {
                if (setting.Standard == stdIn.Name)
                {
                    return setting;
                }
            }
            return null;
        }
        /// <summary>
        /// Searches the same list for the entry whose standard is "Unknown" and returns null when
        /// there is none.
        /// </summary>
        public SFGenericSetting GetGenericSFSetting()
        {
            foreach (SFGenericSetting setting in SmartFastenerGenericSettings)
            {
                if (setting.Standard == "Unknown")
                {
                    return setting;
                }
            }
            return null;
        }
        public ToolboxDirectorySelection  SmartFasteners
         {
             get
             {            

                 // Built lazily under a wait cursor, with the current generic fastener (if any)
                 // preselected. Assigning any value, even non-null, only drops the cache so the
                 // next read rebuilds.
                 if (iToolboxDirectorySelection == null )
                 {
                     using (new WaitCursor())
                     {                    
                         iToolboxDirectorySelection = new ToolboxDirectorySelection(App.ToolboxLibrary.ToolboxDirectory, null);
                         // The handler below writes the chosen fastener into the generic setting
                         // and closes the popup.
                         iToolboxDirectorySelection.OnSmartFastenerChanged += iToolboxDirectorySelection_OnSmartFastenerChanged;
                         // Preselects the current generic fastener's part number ID, or null when
                         // it cannot be resolved.
                         iToolboxDirectorySelection.SetSelectedItem(GenericSmartFastener?.PartNumberID);
                     }
                }
                 return iToolboxDirectorySelection;
            }
             set
             {
                 iToolboxDirectorySelection = null;
             }
         }
        /// <summary>
        /// Rebuilds the selection unconditionally and replaces the cached one. Unlike the
        /// SmartFasteners setter, it builds immediately instead of on the next read.
        /// </summary>
        public void updateSmartFasteners()
        {
            using (new WaitCursor())
            {
                iToolboxDirectorySelection = new ToolboxDirectorySelection(App.ToolboxLibrary.ToolboxDirectory, null);
                iToolboxDirectorySelection.OnSmartFastenerChanged += iToolboxDirectorySelection_OnSmartFastenerChanged;
                iToolboxDirectorySelection.SetSelectedItem(GenericSmartFastener?.PartNumberID);
            }
            
            
        }
         /// <summary>
         /// Runs on the selection's OnSmartFastenerChanged event. It first closes the popup, which
         /// itself raises a notification. It then stores the pick only when its part number ID
         /// differs from that of the current generic fastener. GenericSmartFastener is resolved
         /// again from the library for each comparison.
         /// </summary>
         private void iToolboxDirectorySelection_OnSmartFastenerChanged(ToolboxFile SmartFastenerSelected)
         {
             PopupOpen = false;
             if (GenericSmartFastener == null && SmartFastenerSelected != null ||
                       GenericSmartFastener.PartNumberID != SmartFastenerSelected.PartNumberID)
             {
                 SetGenericSmartFastener(SmartFastenerSelected);
                 OnPropertyChanged("GenericSmartFastenerFilename");
                 IsDirty = true;
             }
         }
        
        /// <summary>
        /// Resolution order for the generic fastener: the "Unknown" entry in the in-memory list,
        /// then the stored "Unknown" entry in the registry or database, then the built-in default.
        /// When the list getter calls this during construction the list is still empty, so only the
        /// last two steps apply.
        /// </summary>
        private SFGenericSetting GetGenericSmartFastener()
        {
            string GENERIC_STANDARD_NAME = "Unknown";
            // A tilde-separated default; GetSmartFastenerPartNumberID treats the last segment of
            // such a value as the part number ID.
            string sValue = "AI_CATEGORIES~AI_TYPE_BS~AI_BS_SHS~SHCSCREW_AI_BS_PN";
            foreach (SFGenericSetting setting in SmartFastenerGenericSettings)
            {
                if (setting.Standard == GENERIC_STANDARD_NAME)
                    return setting;
            }
            // try and set from registry or database, otherwise use the default
            SFGenericSetting  setting2 = GetSmartFastenerForStandard(GENERIC_STANDARD_NAME);
            if (setting2 == null)
            {
                setting2 = new SFGenericSetting(GENERIC_STANDARD_NAME, sValue);
            }
            return setting2;
        }
        /// <summary>
        /// Always returns the built-in default and ignores any stored choice. GenericSmartFastener
        /// uses it when the stored part number ID cannot be loaded.
        /// </summary>
        private SFGenericSetting getDefaultSmartFastener()
        {
            string GENERIC_STANDARD_NAME = "Unknown";
            string sValue = "AI_CATEGORIES~AI_TYPE_BS~AI_BS_SHS~SHCSCREW_AI_BS_PN";

            SFGenericSetting setting2 = new SFGenericSetting(GENERIC_STANDARD_NAME, sValue);

            return setting2;
        }
        /// <summary>
        /// Looks up a stored generic entry for one standard name. In local smart fastener mode it
        /// reads the registry value "GenericFastener_&lt;std&gt;"; otherwise it takes the first
        /// SFGenericsRS row with that Standard. Returns null when nothing, or only empty text, is
        /// found; no default is applied.
        /// </summary>
        private SFGenericSetting GetSmartFastenerForStandard(string std )
        {
            string res = "";

            if (LocalSFSettings)
            {
                string VALUE_NAME = "GenericFastener_" + std;
                string value = "";
                TbReg reg = new TbReg("SolidWorks Toolbox Browser");
                if (reg.GetStringValue(VALUE_NAME, ref value))
                {
                    res = value;
                }
            }
            else
            {
                SFGenericsRS _sfgenericRS = new SFGenericsRS(App.Database);
                // Walks the record set until EOF and stops at the first row whose Standard
                // matches.
                while (_sfgenericRS.IsEOF() == false)
                {
                    if (_sfgenericRS.Standard == std)
                    {
                        res = _sfgenericRS.GenericSettings; break;
                    }
                    _sfgenericRS.MoveNext();
                }
            }
            if (string.IsNullOrEmpty(res) == false)
            {
                return new SFGenericSetting(std, res);
            }
            return null;
        }
        /// <summary>
        /// HwStandard overload: performs the same lookup by std.Name, then falls back to a built-in
        /// default for ten known standard names. The switch compares names case-sensitively, so
        /// "ANSI INCH" would not match "Ansi Inch". Names outside the list end up returning null.
        /// </summary>
        private SFGenericSetting GetSmartFastenerForStandard(HwStandard std)
        {
            string res="";

            if (LocalSFSettings)
            {
                string VALUE_NAME = "GenericFastener_" + std.Name;
                string value = "";
                TbReg reg = new TbReg("SolidWorks Toolbox Browser");
                if (reg.GetStringValue(VALUE_NAME, ref value))
                {
                    res = value;
                }
            }
            else
            {
                SFGenericsRS _sfgenericRS = new SFGenericsRS(App.Database);
                while (_sfgenericRS.IsEOF() == false)
                {
                    if (_sfgenericRS.Standard  == std.Name)
                    {
                        res = _sfgenericRS.GenericSettings;break;
                    }
                    _sfgenericRS.MoveNext();
                }
            }
            // Fall back to a default fastener for the known standards
            if (string.IsNullOrEmpty(res))
            {

                string name = std.Name;
                switch (name)
                {
                    case "Ansi Inch":
                        res = "AI_CATEGORIES~AI_TYPE_BS~AI_BS_SHS~SHCSCREW_AI_BS_PN";
                        break;
                    case "Ansi Metric":
                        res = "AM_CATEGORIES~AM_TYPE_BS~AM_BS_SHS~SHCSCREW_AM_BS_PN";
                        break;
                    case "BSI":
                        res = "BSI_CATEGORIES~BSI_TYPE_BS~BSI_BS_SHS~SHCSCREW4762_BSI_BS_PN";
                        break;
                    case "DIN":
                        res = "DIN_CATEGORIES~DIN_TYPE_BS~DIN_BS_SHS~SHCSCREW912_DIN_BS_PN";
                        break;
                    case "GB":
                        res = "GB_CATEGORIES~GB_TYPE_BS~GB_BS_HIGH_STRENGTH~GB_FASTENER_BOLTS_TYPE_17";

                        break;
                    case "IS":
                        res = "IS_CATEGORIES~IS_TYPE_BS~IS_BS_SHS~IS_BS_SHCS2269_PN";
                        break;
                    case "ISO":
                        res = "ISO_CATEGORIES~ISO_TYPE_BS~ISO_BS_SHS~SHCSCREW4762_ISO_BS_PN";
                        break;
                    case "JIS":
                        res = "JIS_CATEGORIES~JIS_TYPE_BS~JIS_BS_SHS~SBHSCREW1174_JIS_BS_PN";
                        break;
                    case "KS":
                        res = "KS_CATEGORIES~KS_TYPE_BS~KS_BS_SOCKET HEAD SCREWS~KS_BS_SHSCREW_PN";

                        break;
                    case "AS":
                        res = "AS_CATEGORIES~AS_TYPE_BS~AS_BS_SHSCREW~AS_BS_HEX_SOCKET_S_1420_PN";
                        break;
                    default:
                        {
                            foreach (HwType type in std.Children)
                            {
                                if (type.Enabled)
                                {
                                    if (string.IsNullOrEmpty(res) == false)
                                    {                                        
                                        break;
                                    }
                                }
                            }
                            break;
                        }
                }
            }
            if (string.IsNullOrEmpty(res) == false)
            {
                return new SFGenericSetting(std.Name, res);
            }
            return null;
        }

        /// <summary>
        /// Stores a fastener as the generic choice for its own standard: it updates the matching
        /// entry's part number ID in place, or else appends a new entry. The change reaches the
        /// store only on the next Save.
        /// </summary>
        public void SetSmartFastenerForStandard(ToolboxFile fast)
        {
            IsDirty = true;
            OnPropertyChanged("NeedsSave");
            foreach (SFGenericSetting setting in SmartFastenerGenericSettings)
            {
                // Matching compares the fastener's Standard property text with each entry's
                // Standard; the first match is updated and the method returns.
                if (fast.GetProperty(ToolboxProperties.Standard) == setting.Standard)
                {
                    setting.PartNumberID = fast.GetProperty(ToolboxProperties.PartNumberIDStr);
                    return;
                }
            }
            SmartFastenerGenericSettings.Add(new SFGenericSetting(fast));

        }
        /// <summary>
        /// Same as SetSmartFastenerForStandard, but for the "Unknown" entry, which is matched by
        /// that name rather than by the fastener's own standard. A new entry built from the file is
        /// relabelled "Unknown" before it is added.
        /// </summary>
        public void SetGenericSmartFastener(ToolboxFile fast)
        {
            IsDirty = true;
            OnPropertyChanged("NeedsSave");
            foreach (SFGenericSetting setting in SmartFastenerGenericSettings)
            {
                if (setting.Standard == "Unknown")
                {
                    setting.PartNumberID = fast.PartNumberID;
                    return;
                }
            }
            SFGenericSetting newSetting = new SFGenericSetting(fast);
            newSetting.Standard = "Unknown";
            SmartFastenerGenericSettings.Add(newSetting);

        }

        /// <summary>
        /// The running WPF application cast to tbConfigureApp, or null when the current application
        /// is of another type.
        /// </summary>
        public tbConfigureApp App
        {
            get
            {
                return Application.Current as tbConfigureApp;
            }
        }

        /// <summary>
        /// Gives direct access to the flag without raising events. Setting it to false makes the
        /// next Save a no-op.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return _dirty;
            }
            set
            {
                _dirty = value;
            }
        }

        /// <summary>
        /// A parameterless event raised on every OnPropertyChanged call, before PropertyChanged.
        /// </summary>
        public delegate void SettingsChangeHandler();
        public event SettingsChangeHandler SettingsChanged;
        /// <summary>
        /// Built on first read as a list holding the generic entry. Save, the lookups and the
        /// setters all share this same list instance.
        /// </summary>
        public List<SFGenericSetting> SmartFastenerGenericSettings
        {
            get
            {
                if( _sf_generic_fasteners != null)
                {
                    return _sf_generic_fasteners;
                }
                if (_sf_generic_fasteners == null)
                {
                    // The field is assigned before GetGenericSmartFastener runs, because that
                    // method reads this property again. With the field already set, it gets the
                    // empty list back instead of recursing.
                    _sf_generic_fasteners = new List<SFGenericSetting>();                    
                }
                _sf_generic_fasteners.Add(GetGenericSmartFastener());

                return _sf_generic_fasteners;
            }
        }
        /// <summary>
        /// Open state of the fastener popup. Changes go through OnPropertyChanged, so opening or
        /// closing the popup also marks the settings dirty.
        /// </summary>
        public bool PopupOpen
        {
            get
            {
                return _popup_open;
            }
            set
            {
                if (_popup_open != value)
                {
                    _popup_open = value;
                    OnPropertyChanged("PopupOpen");
                }
            }
        }
        /// <summary>
        /// Another view of the read-only field. Unlike ChangeReadonlyMode, it checks for a change
        /// first and raises only its own name.
        /// </summary>
        public bool ChangeAlwaysReadOnlyMode
        {
            get { return _change_read_only_mode; }
            set
            {
                if( _change_read_only_mode != value)
                {
                _change_read_only_mode = value;
                OnPropertyChanged("ChangeAlwaysReadOnlyMode");
                }
            }
        }
        /// <summary>
        /// Negated view of the field. It writes on every assignment, but raises a notification, and
        /// so marks the settings dirty, only when assigned true.
        /// </summary>
        public bool ChangeErrorOnReadOnlyMode
        {
            get { return !_change_read_only_mode; }
            set
            {
                _change_read_only_mode = !value;
                if (value) OnPropertyChanged("ChangeErrorOnReadOnlyMode");
            }
        }
        /// <summary>
        /// Standard INotifyPropertyChanged event. Before it fires, the dirty flag is set and
        /// SettingsChanged has been raised.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}

/*
 * Two static lookups used by the configuration screens. GetConfigureType picks the input control
 * kind for a rule from its display type, its name and properties of the fastener. GetIcon turns a
 * hole item, hole-type node or standard node into an image resource path. Both work by fixed
 * string and enum tables, so new rule names or standards need entries here.
 */
using System;
using sldtoolboxdata;

namespace ToolboxConfiguration
{
    public static class IconMap 
    {
        public static RuleConfigureType GetConfigureType(String sRuleName,
                                                         RuleDisplayTypeEnum eRuleDisplayType,
                                                         ToolboxFile theFastener)
        {
            // Only Define and Interface display types are decided by rule name; every other
            // display type gets a free-value entry.
            switch (eRuleDisplayType)
            {
                case RuleDisplayTypeEnum.eRuleDisplayDefine:
                case RuleDisplayTypeEnum.eRuleDisplayInterface:
                    // Rule names are run through StringUtil.MakeUpper, and the labels below are
                    // written in upper case to match.
                    switch (StringUtil.MakeUpper(sRuleName))
                    {
                        case "BODY FINISH":
                        case "CAGE":
                        case "CROSS RECESS TYPE":
                        case "DISPLAY":
                        case "DRIVE TYPE":
                        case "END":
                        case "END TYPE":
                        case "FINISH":
                            // For these rules, a check box replaces the usual combo box when the
                            // short description contains "PEM® Inch". For example, "Finish" on
                            // such a fastener gives eCheckBox, and "Finish" on any other fastener
                            // gives eComboBox.
                            if (theFastener.GetProperty(ToolboxProperties.eShortDescr).Contains("PEM® Inch"))
                                return RuleConfigureType.eCheckBox;
                            return RuleConfigureType.eComboBox;

                        case "SLOT NUMBER":
                        case "FORM":
                        case "TIP TYPE":
                        case "KEYWAY":
                        case "HEAD OPTIONS":
                        case "KEY END TYPE":
                        case "MODEL NUMBER":
                        case "PULLEY STYLE":
                        case "HEAD TYPE":
                        case "HOLE TYPE":
                        case "HUB STYLE":
                        case "KNURL DISPLAY":
                        case "LONG TAB BEND":
                        case "SPROCKET TYPE":
                        case "SCREW END TYPE":
                        case "THREAD DISPLAY":
                        case "TOOTH TIP FORM":
                        case "STYLE":
                            return RuleConfigureType.eComboBox;

                        case "TYPE":
                            // A description of exactly "Pins", or a short description containing
                            // "PEM®", gives a check box. The "PEM®" test covers both inch and
                            // metric PEM entries.
                            if (theFastener.GetProperty(ToolboxProperties.eDescr) == "Pins" ||
                                theFastener.GetProperty(ToolboxProperties.eShortDescr).Contains("PEM®"))
                                return RuleConfigureType.eCheckBox;
                            // A KS fastener gives a check box only when its title matches one of
                            // these eight bearing titles exactly and with the same case. Any other
                            // KS title falls through to a combo box.
                            if (theFastener.GetProperty(ToolboxProperties.eShortDescr) == "KS" &&
                                (theFastener.Title == "Angular Contact Ball Bearing 70 KS B 2024" ||
                                 theFastener.Title == "Angular Contact Ball Bearing 72 KS B 2024" ||
                                 theFastener.Title == "Angular Contact Ball Bearing 73 KS B 2024" ||
                                 theFastener.Title == "Angular Contact Ball Bearing 74 KS B 2024" ||
                                 theFastener.Title == "Cylindrical Roller Bearing - NU2 Series KS B 2026" ||
                                 theFastener.Title == "Cylindrical Roller Bearing - NU23 Series KS B 2026" ||
                                 theFastener.Title == "Cylindrical Roller Bearing - NU3 Series KS B 2026" ||
                                 theFastener.Title == "Cylindrical Roller Bearing - NU4 Series KS B 2026"))
                                return RuleConfigureType.eCheckBox;
                            return RuleConfigureType.eComboBox;

                        case "TYPE DISPLAY":
                            return RuleConfigureType.eComboBox;

                        // Any rule name not listed above gets a check box.
                        default:
                            return RuleConfigureType.eCheckBox;
                    }
                default:
                    return RuleConfigureType.eFreeValue;
            }
        }

        public static String GetIcon(object theObject,
                                     bool small)
        {
            // The result stays empty when the object is none of the three handled types or its
            // hole type is eAllHoles.
            String sIcon = "";
            // Hole items use the "no-folder" icon variants, while HwType nodes below use the
            // folder variants of the same hole types.
            if (theObject is HwHoleItem)
            {
                HwHoleItem hole = theObject as HwHoleItem;
                HoleType eHoleType = hole.HoleType;
                switch (eHoleType)
                {
                    case HoleType.eAllHoles:
                        break;
                    case HoleType.eCounterbore:
                        sIcon = "64x_counterbore_no-folder.ico";
                        break;
                    case HoleType.eCountersink:
                        sIcon = "64x_countersink_no-folder.ico";
                        break;
                    case HoleType.eStraightHole:
                        sIcon = "64x_straight_no-folder.ico";
                        break;
                    case HoleType.eTappedHole:
                        sIcon = "64x_tapped_no-folder.ico";
                        break;
                    case HoleType.eTaperTappedHole:
                        sIcon = "64x_taper-tapped_no-folder.ico";
                        break;
                }
            }
            else if (theObject is HwType)
            {
                HwType type = theObject as HwType;
                switch (type.HoleType)
                {
                    case HoleType.eAllHoles:
                        break;
                    case HoleType.eCounterbore:
                        sIcon = "64x_counterbore.ico";
                        break;
                    case HoleType.eCountersink:
                        sIcon = "64x_countersink.ico";
                        break;
                    case HoleType.eStraightHole:
                        sIcon = "64x_straight.ico";
                        break;
                    case HoleType.eTappedHole:
                        sIcon = "64x_tapped.ico";
                        break;
                    case HoleType.eTaperTappedHole:
                        sIcon = "64x_taper-tapped.ico";
                        break;
                }
            }

            else if (theObject is HwStandard)
            {
                HwStandard standard = theObject as HwStandard;
                // Names are matched exactly and with case. Several standards share one icon, for
                // example the three names on the next lines.
                switch (standard.Name)
                {
                    case "Ansi Inch":
                    case "Ansi Metric":
                    case "MIL":
                        sIcon = "standardansi.ico";
                        break;
                    case "BSI":
                        sIcon = "standardbsi.ico";
                        break;
                    case "DME":
                        sIcon = "standarddme.ico";
                        break;
                    case "ISO":
                        sIcon = "standardiso.ico";
                        break;
                    case "JIS":
                        sIcon = "standardjis.ico";
                        break;
                    case "DIN":
                        sIcon = "standarddin.ico";
                        break;
                    case "CISC":
                        sIcon = "standardcisc.ico";
                        break;
                    case "GB":
                        sIcon = "standardgb.ico";
                        break;
                    case "KS":
                        sIcon = "standardks.ico";
                        break;
                    case "IS":
                        sIcon = "standardis.ico";
                        break;
                    case "Torrington® Inch":
                    case "Helicoil® Metric":
                    case "Torrington® Metric":
                    case "Helicoil® Inch":
                    case "INDUSTRY":
                        sIcon = "standardindustry.ico";
                        break;
                    case "PEM® Inch":
                    case "PEM® Metric":
                        sIcon = "standardpem.ico";
                        break;
                    case "SKF®":
                        sIcon = "standardskf.ico";
                        break;
                    case "Truarc®":
                        sIcon = "standardtruarc.ico";
                        break;
                    case "Unistrut®":
                        sIcon = "standardunistrut.ico";
                        break;
                    case "AS":
                        sIcon = "standardas.ico";
                        break;
                    // Any unrecognised standard name gets the user icon, so every HwStandard
                    // receives some icon.
                    default:
                        sIcon = "standarduser.ico";
                        break;
                }
            }
            // A non-empty file name is prefixed with the application pack path of the images
            // folder. An empty name returns "", which callers get when no icon applies.
            if (!string.IsNullOrEmpty(sIcon))
            {
                return ("pack://application:,,,/images/" + sIcon);
            }
            return ("");
        }


    }
}

/*
 * Picks a preview picture for a toolbox configuration choice so that WPF data binding can show it
 * next to the option. Convert takes a GraphicDatasetItem and narrows a file name through nested
 * string switches. The first switch is on the configuration item name and the second on the chosen
 * display text. Where one picture cannot serve every part, further switches use the toolbox file's
 * title, standard, family, pin type or component type. A non-empty name is loaded as a new
 * BitmapImage from the application's images resources. An empty name, an unmatched case or a value
 * of any other type gives null, and ConvertBack is not supported, so the converter only works in
 * one direction.
 */
using sldtoolboxdata;
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of bindings. Each Convert call builds
    /// its answer only from the item it is given and the toolbox file that item points to.
    /// </summary>
    public class GraphicDatasetItemImageConverter : IValueConverter
    {
        /// <summary>
        /// Returns a BitmapImage or null, and ignores targetType, parameter and culture. Every leaf
        /// of the switch tree assigns imageFileName and then breaks out of its switch, so at most
        /// one assignment runs per call. Each nested switch also ends in a break, so no later group
        /// is looked at. Example: a ConfigItemName that MakeUpper turns into "THREAD DISPLAY", with
        /// DisplayText "Cosmetic", reaches the thread display group and yields
        /// Cosmetic_Threads.png, which is then loaded from the images resources.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value or an object of any other type fails this test, skips the whole lookup
            // and reaches the final return of null. No member of a missing item is ever touched.
            if (value is GraphicDatasetItem)
            {
                // The as cast cannot give null here, because the type test just above has already
                // passed for this value.
                GraphicDatasetItem graphicDatasetItem = value as GraphicDatasetItem;
                // An empty string marks the no-picture case. It stays empty when no label matches
                // at some level, and several branches set it to empty on purpose. The check after
                // the switch turns an empty name into a null result, so both cases look the same
                // to the binding.
                string imageFileName = "";

                // The item name is matched only after StringUtil.MakeUpper, and every label at
                // this level is written in upper case with single spaces. A group is therefore
                // found only when that call's result equals a label exactly. A name with no label
                // leaves imageFileName empty. Some groups below pass DisplayText through MakeUpper
                // and others match it as given, so the case rules differ from one group to the
                // next.
                switch (StringUtil.MakeUpper(graphicDatasetItem.ConfigItemName))
                {
                    // Body finish has one picture per choice and no split by part. Its DisplayText
                    // is matched without upper-casing, so only "Finished" and "Unfinished" written
                    // in exactly that case give a picture.
                    case "BODY FINISH":
                        // DisplayText is matched as given here, unlike the drive type and finish
                        // groups, so a choice spelled in different case falls through with no
                        // picture.
                        switch (graphicDatasetItem.DisplayText)
                        {
                            case "Finished":
                                imageFileName = "Jig-Bushing_Body-Finish_Finished.png";
                                break;
                            case "Unfinished":
                                imageFileName = "Jig-Bushing_Body-Finish_Unfinished.png";
                                break;
                        }
                        break;
                    // Cross recess pictures depend on both the recess letter and the part. The
                    // same letter is drawn on different head shapes, so the letter alone cannot
                    // choose a file.
                    case "CROSS RECESS TYPE":
                        switch (graphicDatasetItem.DisplayText)
                        {
                            case "H":
                                // The five DIN self tapping titles are stacked labels that fall
                                // through to one assignment, so DIN 7050, 7051, 7982 and 7983 all
                                // show the DIN 7049 drawing. DIN 968 and the three AS/NZS titles
                                // each have their own file. Any other title leaves the name empty.
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Self Tapping Screws - DIN 7049":
                                    case "Self Tapping Screws - DIN 7050":
                                    case "Self Tapping Screws - DIN 7051":
                                    case "Self Tapping Screws - DIN 7982":
                                    case "Self Tapping Screws - DIN 7983":
                                        imageFileName = "DIN_BS_STS_Self-Tapping-DIN-7049_Type_H.png";
                                        break;
                                    case "Self Tapping Screws - DIN 968":
                                        imageFileName = "DIN_BS_STS_Self-Tapping-DIN-968_Type_H.png";
                                        break;
                                    case "Cross Flat Countersunk Head Tapping Screw AS/NZS 4407":
                                        imageFileName = "GB_BS_tapping_csk-head_Slot-Number_H.png";
                                        break;
                                    case "Cross Pan Head Tapping Screw AS/NZS 4406":
                                        imageFileName = "gb_bs_tapping_panhead_slot-number_h.png";
                                        break;
                                    case "Cross Raised Countersunk Head Tapping Screw AS/NZS 4408":
                                        imageFileName = "gb_bs_tapping_raised-csk-head_slot-number_h.png";
                                        break;
                                }
                                break;

                            // The Z branch lists the same titles as the H branch and changes only
                            // the final letter of each file name. A title that is listed in only
                            // one of the two branches gets a picture for that recess letter alone.
                            case "Z":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Self Tapping Screws - DIN 7049":
                                    case "Self Tapping Screws - DIN 7050":
                                    case "Self Tapping Screws - DIN 7051":
                                    case "Self Tapping Screws - DIN 7982":
                                    case "Self Tapping Screws - DIN 7983":
                                        imageFileName = "DIN_BS_STS_Self-Tapping-DIN-7049_Type_Z.png";
                                        break;
                                    case "Self Tapping Screws - DIN 968":
                                        imageFileName = "DIN_BS_STS_Self-Tapping-DIN-968_Type_Z.png";
                                        break;
                                    case "Cross Flat Countersunk Head Tapping Screw AS/NZS 4407":
                                        imageFileName = "GB_BS_tapping_csk-head_Slot-Number_Z.png";
                                        break;
                                    case "Cross Pan Head Tapping Screw AS/NZS 4406":
                                        imageFileName = "gb_bs_tapping_panhead_slot-number_z.png";
                                        break;
                                    case "Cross Raised Countersunk Head Tapping Screw AS/NZS 4408":
                                        imageFileName = "gb_bs_tapping_raised-csk-head_slot-number_z.png";
                                        break;
                                }
                                break;

                        }
                        break;
                    // Both display pictures are shared by every part that offers this item. The
                    // text must be exactly "Detailed" or "Simplified", because DisplayText is not
                    // upper-cased in this group.
                    case "DISPLAY":
                        switch (graphicDatasetItem.DisplayText)
                        {
                            case "Detailed":
                                imageFileName = "_Bearings_Ball-Bearings__Display_Detailed.png";
                                break;
                            case "Simplified":
                                imageFileName = "_Bearings_Ball-Bearings__Display_Simplified.png";
                                break;
                        }
                        break;
                    // Drive type is the largest group. DisplayText is upper-cased here as well, so
                    // the labels below are all written in capitals. After the drive is chosen,
                    // most branches use the file's title to choose a drawing. The drilled hex
                    // branches use the standard property instead, and a few slot and type branches
                    // use the title first and then the standard.
                    case "DRIVE TYPE":
                        switch (StringUtil.MakeUpper(graphicDatasetItem.DisplayText))
                        {
                            // Cross drive gives each machine screw title its own picture. The
                            // plain titles map to AI_ files. The two titles carrying the ANSI
                            // B18.6.7M designation map to AM_ files. Example: "Oval Head Screw -
                            // ANSI B18.6.7M" gives AM_BS_MSC_Oval-Head_Drive-Type_Cross.png, while
                            // "Oval Head" gives the AI_ oval head file.
                            case "CROSS":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Binding Head Screw":
                                        imageFileName = "AI_BS_BindingHead_Cross.png";
                                        break;
                                    case "Fillister Head Screw":
                                        imageFileName = "AI_BS_MS_Fillister_Drive-Type_Cross.png";
                                        break;
                                    case "Round Head Screw":
                                        imageFileName = "AI_BS_MS_Round-Head_Drive-Type_Cross.png";
                                        break;
                                    case "Truss Head Screw":
                                        imageFileName = "AI_BS_MS_Truss-Head_Drive-Type_Cross.png" ;
                                        break;
                                    case "Flat Head Screw (100)":
                                        imageFileName= "AI_BS_MSC_Flat(100)_Drive-Type_Cross.png";
                                        break;

                                    case "Flat Head Screw (82)":
                                        imageFileName= "AI_BS_MSC_Flat(82)_Drive-Type_Cross.png";
                                        break;
                                    case "Oval Head":
                                        imageFileName= "AI_BS_MSC_Oval-Head_Drive-Type_Cross.png";
                                        break;
                                    case "Flat Head Screw - ANSI B18.6.7M":
                                        imageFileName= "AM_BS_MSC_Flat-Head_Drive-Type_Cross.png";
                                        break;
                                    case "Oval Head Screw - ANSI B18.6.7M":
                                        imageFileName = "AM_BS_MSC_Oval-Head_Drive-Type_Cross.png";
                                        break;
                                }
                                break;

                            // Hex drive set screws come in pairs, a plain title and the same title
                            // with the ANSI B18.3.5M suffix. Each pair maps to one AI_ file and
                            // one AM_ file. Titles must match exactly, so a title that differs
                            // only in spacing or case gets no picture.
                            case "HEX":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Socket Set Screw Cone Point":
                                        imageFileName = "AI_BS_SS_Cone-Point_Drive-Type_Hex.png";
                                        break;

                                    case "Socket Set Screw Cone Point - ANSI B18.3.5M":
                                        imageFileName = "AM_BS_SS_SSSConePoint_Drive-Type_Hex.png";
                                        break;

                                    case "Socket Set Screw Cup Point":
                                        imageFileName = "AI_BS_SS_Cup-Point_Drive-Type_Hex.png";
                                        break;

                                    case "Socket Set Screw Cup Point - ANSI B18.3.5M":
                                        imageFileName = "AM_BS_SS_SSSCupPoint_Drive-Type_Hex.png";
                                        break;

                                    case "Socket Set Screw Flat Point":
                                        imageFileName = "AI_BS_SS_Flat-Point_Drive-Type_Hex.png";
                                        break;

                                    case "Socket Set Screw Flat Point - ANSI B18.3.5M":
                                        imageFileName = "AM_BS_SS_SSSFlatPoint_Drive-Type_Hex.png";
                                        break;

                                    case "Socket Set Screw Half Dog Point":
                                        imageFileName = "AI_BS_SS_Half-Dog-Point_Drive-Type_Hex.png";
                                        break;

                                    case "Socket Set Screw Half Dog Point - ANSI B18.3.5M":
                                        imageFileName = "AM_BS_SS_SSSHalfDogPoint_Drive-Type_Hex.png";
                                        break;

                                    case "Socket Set Screw Oval Point":
                                        imageFileName = "AI_BS_SS_Oval-Point_Drive-Type_Hex.png";
                                        break;

                                    case "Socket Set Screw Oval Point - ANSI B18.3.5M":
                                        imageFileName = "AM_BS_SS_SSSOvalPoint_Drive-Type_Hex.png";
                                        break;

                                    case "Socket Button Head Cap Screw":
                                        imageFileName = "AI_BS_SHS_SBHCS_Drive-Type_Hex.png";
                                        break;

                                    case "Socket Countersunk Head Cap Screw":
                                        imageFileName = "AI_BS_SHS_SCHCS_Drive-Type_Hex.png";
                                        break;

                         
                                    // Both socket head cap screw titles, plain and ANSI B18.3.1M,
                                    // resolve to AI_BS_SHCS_Hex.png, so the two share one hex
                                    // drawing. The spline branch gives them separate files.
                                    case "Socket Head Cap Screw":
                                        imageFileName= "AI_BS_SHCS_Hex.png";
                                        break;
                                    case "Socket Head Cap Screw - ANSI B18.3.1M":
                                        imageFileName= "AI_BS_SHCS_Hex.png" ;
                                        break;
                                }
                                break;

                            // The drilled hex variants are chosen by the file's standard property
                            // rather than by its title. "Ansi Inch" and "Ansi Metric" are the only
                            // values that give a name here, so a part under any other standard
                            // shows no picture for these choices.
                            case "HEX DRILLED(2)":
                                switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.StandardProperty))
                                {
                                    case "Ansi Inch":
                                        imageFileName= "AI_BS_SHCS_HexDrilled2.png";
                                        break;
                                    case "Ansi Metric":
                                        imageFileName = "AI_BS_SHCS_HexDrilled2.png";
                                        break;
                                }
                                break;

                            // Follows the same pattern as the (2) variant and uses the (4)
                            // drawing. A standard value other than the two ANSI ones leaves the
                            // name empty.
                            case "HEX DRILLED(4)":
                                switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.StandardProperty))
                                {
                                    case "Ansi Inch":
                                        imageFileName= "AI_BS_SHCS_HexDrilled4.png";
                                        break;
                                    case "Ansi Metric":
                                        imageFileName= "AI_BS_SHCS_HexDrilled4.png ";
                                        break;
                                }
                                break;

                            // Follows the same pattern as the (2) and (4) variants and uses the
                            // (6) drawing. It is keyed on the exact standard text, not on the
                            // title.
                            case "HEX DRILLED(6)":
                                switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.StandardProperty))
                                {
                                    case "Ansi Inch":
                                        imageFileName= "AI_BS_SHCS_HexDrilled6.png";
                                        break;
                                    case "Ansi Metric":
                                        imageFileName= "AI_BS_SHCS_HexDrilled6.png " ;
                                        break;
                                }
                                break;

                            // Slot drive covers the tapping screw titles. The fillister and
                            // undercut titles map straight to one AI_ file. The flat countersunk,
                            // oval countersunk and pan head titles branch again on the standard
                            // property, because their inch and metric parts have separate
                            // drawings. The two trim head titles are matched but given an empty
                            // name.
                            case "SLOT":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Fillister Head Tapping Screw":
                                        imageFileName = "AI_BS_STS_Fillister_Drive-Type_slot.png";
                                        break;

                                    case "Flat Countersunk Head Tapping Screw":
                                        // Example: the title "Flat Countersunk Head Tapping Screw"
                                        // with standard "Ansi Metric" gives
                                        // AM_BS_STS_FlatCskHeadTapping_Drive-Type_slot.png. With
                                        // "Ansi Inch" it gives the AI_ file. With any other
                                        // standard the name stays empty and Convert returns null.
                                        switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.StandardProperty))
                                        {
                                            case "Ansi Inch":
                                                imageFileName= "AI_BS_STS_Flat-Csk-Head_Drive-Type_slot.png";
                                                break;
                                            case "Ansi Metric":
                                                imageFileName= "AM_BS_STS_FlatCskHeadTapping_Drive-Type_slot.png";
                                                break;
                                        }
                                        break;

                                    // This explicit empty name ends in the same null result as an
                                    // unlisted title. The trim head titles are recognised here,
                                    // but only the type I, IA and II branches give them a drawing.
                                    case "Flat Countersunk Trim Head Tapping Screw":
                                        imageFileName= "";
                                        break;

                                    case "Oval Countersunk Head Tapping Screw":
                                        // The oval countersunk title splits on the standard
                                        // exactly like the flat countersunk title above. Only the
                                        // two ANSI values give a file.
                                        switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.StandardProperty))
                                        {
                                            case "Ansi Inch":
                                                imageFileName= "AI_BS_STS_Oval-Csk-Head_Drive-Type_slot.png";
                                                break;
                                            case "Ansi Metric":
                                                imageFileName= "AM_BS_STS_OvalCskHeadTapping_Drive-Type_slot.png";
                                                break;
                                        }
                                        break;

                                    case "Oval Countersunk Trim Head Tapping Screw":
                                        imageFileName= "";
                                        break;

                                    case "Pan Head Tapping Screw":
                                        switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.StandardProperty))
                                        {
                                            case "Ansi Inch":
                                                imageFileName= "AI_BS_STS_Pan-Head_Drive-Type_slot.png";
                                                break;
                                            case "Ansi Metric":
                                                imageFileName= "AM_BS_STS_Pan-Head-Tapping_Drive-Type_slot.png";
                                                break;
                                        }
                                        break;

                                    case "Undercut Flat Countersunk Head Tapping Screw":
                                        imageFileName = "AI_BS_STS_Ucut-Flat-Csk_Drive-Type_slot.png";
                                        break;

                                    case "Undercut Oval Countersunk Head Tapping Screw":
                                        imageFileName= "AI_BS_STS_Ucut-Oval-Csk_Drive-Type_slot.png";
                                        break;
                                }
                                break;

                            // "SLOTTED" is a different key from "SLOT". The titles listed under
                            // the two keys do not overlap, so a part gets a slotted picture only
                            // when its DisplayText is the one its own branch expects.
                            case "SLOTTED":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {

                                    case "Binding Head Screw":
                                        imageFileName= "AI_BS_BindingHead_Slot.png";
                                        break;

                                    case "Fillister Head Screw":
                                        imageFileName= "AI_BS_MS_Fillister_Drive-Type_Slotted.png";
                                        break;

                                    case "Round Head Screw":
                                        imageFileName= "AI_BS_MS_Round-Head_Drive-Type_Slotted.png";
                                        break;

                                    case "Truss Head Screw":
                                        imageFileName= "AI_BS_MS_Truss-Head_Drive-Type_Slotted.png";
                                        break;

                                    case "Flat Head Screw (100)":
                                        imageFileName= "AI_BS_MSC_Flat(100)_Drive-Type_Slotted.png";
                                        break;

                                    case "Flat Head Screw (82)":
                                        imageFileName= "AI_BS_MSC_Flat(82)_Drive-Type_Slotted.png";
                                        break;

                                    case "Oval Head":
                                        imageFileName= "AI_BS_MSC_Oval-Head_Drive-Type_Slotted.png";
                                        break;

                                    case "Flat Head Screw - ANSI B18.6.7M":
                                        imageFileName = "AM_BS_MSC_Flat-Head_Drive-Type_Slotted.png";
                                        break;
                                    case "Oval Head Screw - ANSI B18.6.7M":
                                        imageFileName= "AM_BS_MSC_Oval-Head_Drive-Type_Slotted.png";
                                        break;
                                }
                                break;

                            // Only the fillister head screw has a slotted drilled picture. Every
                            // other title leaves the name empty.
                            case "SLOTTED DRILLED":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {

                                    case "Fillister Head Screw":
                                        imageFileName= "ai_bs_ms_fillister_drive-type_slotteddrilled.png";
                                        break;
                                }
                                break;

                            // Spline drive lists every title that the hex branch lists, with its
                            // own spline file for each. Unlike the hex branch, the ANSI B18.3.1M
                            // socket head cap screw gets its own AM_ file here instead of sharing
                            // the plain title's drawing.
                            case "SPLINE":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Socket Set Screw Cone Point":
                                        imageFileName = "AI_BS_SS_Cone-Point_Drive-Type_Spline.png";
                                        break;

                                    case "Socket Set Screw Cone Point - ANSI B18.3.5M":
                                        imageFileName = "AM_BS_SS_SSSConePoint_Drive-Type_Spline.png";
                                        break;

                                    case "Socket Set Screw Cup Point":
                                        imageFileName = "AI_BS_SS_Cup-Point_Drive-Type_Spline.png";
                                        break;

                                    case "Socket Set Screw Cup Point - ANSI B18.3.5M":
                                        imageFileName = "AM_BS_SS_SSSCupPoint_Drive-Type_Spline.png";
                                        break;

                                    case "Socket Set Screw Flat Point":
                                        imageFileName = "AI_BS_SS_Flat-Point_Drive-Type_Spline.png";
                                        break;

                                    case "Socket Set Screw Flat Point - ANSI B18.3.5M":
                                        imageFileName = "AM_BS_SS_SSSFlatPoint_Drive-Type_Spline.png";
                                        break;

                                    case "Socket Set Screw Half Dog Point":
                                        imageFileName = "AI_BS_SS_Half-Dog-Point_Drive-Type_Spline.png";
                                        break;

                                    case "Socket Set Screw Half Dog Point - ANSI B18.3.5M":
                                        imageFileName = "AM_BS_SS_SSSHalfDogPoint_Drive-Type_Spline.png";
                                        break;

                                    case "Socket Set Screw Oval Point":
                                        imageFileName = "AI_BS_SS_Oval-Point_Drive-Type_Spline.png";
                                        break;

                                    case "Socket Set Screw Oval Point - ANSI B18.3.5M":
                                        imageFileName = "AM_BS_SS_SSSOvalPoint_Drive-Type_Spline.png";
                                        break;

                                    case "Socket Head Cap Screw":
                                        imageFileName= "AI_BS_SHCS_Spline.png";
                                        break;

                                    case "Socket Head Cap Screw - ANSI B18.3.1M":
                                        imageFileName= "AM_BS_SHS_SHCS_Drive-Type_Spline.png";
                                        break;

                                    case "Socket Button Head Cap Screw":
                                        imageFileName= "AI_BS_SHS_SBHCS_Drive-Type_Spline.png";
                                        break;

                                    case "Socket Countersunk Head Cap Screw":
                                        imageFileName= "AI_BS_SHS_SCHCS_Drive-Type_Spline.png";
                                        break;
                                }
                                break;

                            // Square drive exists for only three tapping screw titles. Each maps
                            // to an AM_ file, and the standard property is not checked, so an inch
                            // part with one of these titles gets the same file.
                            case "SQUARE DRIVE":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {

                                    case "Flat Countersunk Head Tapping Screw":
                                        imageFileName= "AM_BS_STS_FlatCskHeadTapping_Drive-Type_Sq.png";
                                        break;
                                    case "Oval Countersunk Head Tapping Screw":
                                        imageFileName= "AM_BS_STS_OvalCskHeadTapping_Drive-Type_Sq.png";
                                        break;

                       
                                    case "Pan Head Tapping Screw":
                                        imageFileName= "AM_BS_STS_Pan-Head-Tapping_Drive-Type_Square.png";
                                        break;
                                }
                                break;

                            // Type AA recognises the two trim head titles but gives them an empty
                            // name. These choices therefore show no picture, just as any other
                            // title does by matching nothing.
                            case "TYPE AA":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {

                                    case "Flat Countersunk Trim Head Tapping Screw":
                                        imageFileName= "";
                                        break;

                                    case "Oval Countersunk Trim Head Tapping Screw":
                                        imageFileName= "";
                                        break;
                                }
                                break;

                            // Type BB works the same way as type AA: both trim head titles get an
                            // empty name and the result is null.
                            case "TYPE BB":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {

                                    case "Flat Countersunk Trim Head Tapping Screw":
                                        imageFileName = "";
                                        break;
                                    case "Oval Countersunk Trim Head Tapping Screw":
                                        imageFileName = "";
                                        break;
                                }
                                break;

                            case "TYPE I":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Flat Countersunk Head Tapping Screw":
                                        switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.StandardProperty))
                                        {
                                            case "Ansi Inch":
                                                imageFileName= "AI_BS_STS_Flat-Csk-Head_Drive-Type_type-I.png" ;
                                                break;

                                            case "Ansi Metric":
                                                imageFileName= "AM_BS_STS_FlatCskHeadTapping_Drive-Type_tI.png";
                                                break;
                                        }
                                        break;
                                    case "Oval Countersunk Head Tapping Screw":
                                        switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.StandardProperty))
                                        {
                                            case "Ansi Inch":
                                                imageFileName= "AI_BS_STS_Oval-Csk-Head_Drive-Type_type-I.png";
                                                break;

                                            case "Ansi Metric":
                                                imageFileName= "AM_BS_STS_OvalCskHeadTapping_Drive-Type_tI.png";
                                                break;
                                        }
                                        break;
                                    case "Pan Head Tapping Screw":
                                        // Example: "Pan Head Tapping Screw" with "Ansi Inch" gives
                                        // AI_BS_STS_Pan-Head_Drive-Type_type-I.png. With "Ansi
                                        // Metric" it gives the AM_ Pan-Head-Tapping file. With any
                                        // other standard the name is empty.
                                        switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.StandardProperty))
                                        {
                                            case "Ansi Inch":
                                                imageFileName= "AI_BS_STS_Pan-Head_Drive-Type_type-I.png";
                                                break;

                                            case "Ansi Metric":
                                                imageFileName= "AM_BS_STS_Pan-Head-Tapping_Drive-Type_type-I.png";
                                                break;
                                        }
                                        break;

                                    case "Fillister Head Tapping Screw":
                                        imageFileName= "AI_BS_STS_Fillister_Drive-Type_type-I.png";
                                        break;

                                    case "Flat Countersunk Trim Head Tapping Screw":
                                        imageFileName= "AI_BS_STS_Flat-Csk-Trim_Drive-Type_type-I.png";
                                        break;

                                    case "Oval Countersunk Trim Head Tapping Screw":
                                        imageFileName= "AI_BS_STS_Oval-Csk-Trim-Hd_Drive-Type_type-I.png";
                                        break;

                                    case "Undercut Flat Countersunk Head Tapping Screw":
                                        imageFileName= "AI_BS_STS_Ucut-Flat-Csk_Drive-Type_type-I.png";
                                        break;

                                    case "Undercut Oval Countersunk Head Tapping Screw":
                                        imageFileName= "AI_BS_STS_Ucut-Oval-Csk_Drive-Type_type-I.png";
                                        break;
                                }
                                break;

                            case "TYPE IA":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Flat Countersunk Head Tapping Screw":
                                        switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.StandardProperty))
                                        {
                                            case "Ansi Inch":
                                                imageFileName= "AI_BS_STS_Flat-Csk-Head_Drive-Type_type-IA.png";
                                                break;
                                            case "Ansi Metric":
                                                imageFileName= "AM_BS_STS_FlatCskHeadTapping_Drive-Type_tIA.png";
                                                break;
                                        }
                                        break;
                                    case "Oval Countersunk Head Tapping Screw":
                                        switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.StandardProperty))
                                        {
                                            case "Ansi Inch":
                                                imageFileName= "AI_BS_STS_Oval-Csk-Head_Drive-Type_type-IA.png";
                                                break;
                                            case "Ansi Metric":
                                                imageFileName= "AM_BS_STS_OvalCskHeadTapping_Drive-Type_tIA.png";
                                                break;
                                        }
                                        break;
                                    case "Pan Head Tapping Screw":
                                        switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.StandardProperty))
                                        {
                                            case "Ansi Inch":
                                                imageFileName= "AI_BS_STS_Pan-Head_Drive-Type_type-IA.png";
                                                break;
                                            case "Ansi Metric":
                                                imageFileName= "AM_BS_STS_Pan-Head-Tapping_Drive-Type_type-IA.png";
                                                break;
                                        }
                                        break;
                                    case "Fillister Head Tapping Screw":
                                        imageFileName= "AI_BS_STS_Fillister_Drive-Type_type-IA.png";
                                        break;
                                    case "Flat Countersunk Trim Head Tapping Screw":
                                        imageFileName= "AI_BS_STS_Flat-Csk-Trim_Drive-Type_type-IA.png";
                                        break;
                                    case "Oval Countersunk Trim Head Tapping Screw":
                                        imageFileName= "AI_BS_STS_Oval-Csk-Trim-Hd_Drive-Type_type-IA.png";
                                        break;
                                    case "Undercut Flat Countersunk Head Tapping Screw":
                                        imageFileName = "AI_BS_STS_Ucut-Flat-Csk_Drive-Type_type-IA.png";
                                        break;
                                    case "Undercut Oval Countersunk Head Tapping Screw":
                                        imageFileName= "AI_BS_STS_Ucut-Oval-Csk_Drive-Type_type-IA.png";
                                        break;
                                }
                                break;

                            // Type II uses the title alone and never reads the standard property,
                            // so inch and metric parts with the same title share one AI_ picture.
                            case "TYPE II":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Flat Countersunk Head Tapping Screw":
                                        imageFileName= "AI_BS_STS_Flat-Csk-Head_Drive-Type_type-II.png";
                                        break;

                                    case "Oval Countersunk Head Tapping Screw":
                                        imageFileName= "AI_BS_STS_Oval-Csk-Head_Drive-Type_type-II.png";
                                        break;

                                    case "Pan Head Tapping Screw":
                                        imageFileName= "AI_BS_STS_Pan-Head_Drive-Type_type-II.png";
                                        break;

                                    case "Fillister Head Tapping Screw":
                                        imageFileName= "AI_BS_STS_Fillister_Drive-Type_type-II.png";
                                        break;

                                    case "Flat Countersunk Trim Head Tapping Screw":
                                        imageFileName= "AI_BS_STS_Flat-Csk-Head_Drive-Type_type-II.png ";
                                        break;

                                    case "Oval Countersunk Trim Head Tapping Screw":
                                        imageFileName= "AI_BS_STS_Oval-Csk-Trim-Hd_Drive-Type_type-II.png" ;
                                        break;

                                    case "Undercut Flat Countersunk Head Tapping Screw":
                                        imageFileName= "AI_BS_STS_Ucut-Flat-Csk_Drive-Type_type-II.png";
                                        break;

                                    case "Undercut Oval Countersunk Head Tapping Screw":
                                        imageFileName= "AI_BS_STS_Ucut-Oval-Csk_Drive-Type_type-II.png";
                                        break;
                                }
                                break;
                        }
                        break;

                    // End pictures belong to a single pin family, so no title check is made. The
                    // labels are matched with exact case.
                    case "END":
                        switch (graphicDatasetItem.DisplayText)
                        {
                            case "Cone point":
                                imageFileName= "DIN_Pins_Parallel_Split-Pin_End_Cone-point.png";
                                break;
                            case "Flat point":
                                imageFileName= "DIN_Pins_Parallel_Split-Pin_End_Flat-point.png";
                                break;
                        }
                        break;

                    // End type gathers choices from several unrelated parts. Each DisplayText
                    // label here is distinct, so the label alone picks the file, except "Round
                    // End", which is shared by more than one bolt family and needs the title.
                    case "END TYPE":
                        switch (graphicDatasetItem.DisplayText)
                        {
                            case "As-rolled":
                                imageFileName= "JIS_BS_Thumb-Screws_End-Type_As-rolled.png";
                                break;
                            case "Chamfered":
                                imageFileName= "JIS_BS_Thumb-Screws_End-Type_Chamfered.png";
                                break;
                            case "Rounded":
                                imageFileName= "JIS_BS_Thumb-Screws_End-Type_Rounded.png";
                                break;

                            case "Chamfer End":
                                imageFileName = "KS_squarebolt_ks_b_1004_type_chamfered_end.png";
                                break;

                            case "K":
                                imageFileName = "DIN_STUD_BOLT_DIN_976-1_TYPE_K.png";
                                break;

                            case "Ko":
                                imageFileName = "DIN_STUD_BOLT_DIN_976-1_TYPE_KO.png";
                                break;

                            case "Flat End":
                                imageFileName = "KS_Flat_head_bolt_KS_B_1017_Type_flat_end.png";
                                break;

                            // Four KS bolt titles use the flat head bolt's round end drawing. The
                            // default sends every other title, including an empty or unknown one,
                            // to the square bolt drawing, so this choice never ends without a
                            // picture.
                            case "Round End":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Flat Head Bolt KS B 1017":
                                    case "Flat Head Bolt with Reverse Key KS B 1017":
                                    case "Eye Bolt KS B 1033":
                                    case "T-Slot Bolt KS B 1038":
                                        imageFileName = "KS_Flat_head_bolt_KS_B_1017_Type_round_end.png";
                                        break;
                                    default:
                                        imageFileName = "KS_squarebolt_ks_b_1004_type_round_end.png";
                                        break;

                                }
                                break;
                        }
                        break;

                    // Finish choices are upper-cased before matching. Nut finishes and bolt
                    // finishes share this one group, so every label must be unique across both
                    // families.
                    case "FINISH":
                        switch (StringUtil.MakeUpper(graphicDatasetItem.DisplayText))
                        {
                            case "SLOT":
                                imageFileName= "AI_BS_CH_Countersunk-Bolt_Finish_Slot.png";
                                break;
                            case "NO SLOT":
                                imageFileName= "AI_BS_CH_Countersunk-Bolt_Finish_No-Slot.png";
                                break;
                            // The bearing face choice uses the generic bolt washer face drawing.
                            // The no bearing face choice reuses the nuts' double chamfer drawing.
                            case "BEARING FACE":
                                imageFileName = "_Bolts-and-Screws___Finish_Washer-face.png";
                                break;
                            case "NO BEARING FACE":
                                imageFileName = "_Nuts___Finish_Double-Chamfer.png";
                                break;
                            // Two spellings reach one branch through stacked labels. Five nut
                            // titles have their own drawings, and the default gives every other
                            // title the generic nuts drawing, so a double chamfer choice always
                            // gets a picture.
                            case "DOUBLE CHAMFERED":
                            case "DOUBLE CHAMFER":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Machine Screw Nut Hex":
                                        imageFileName = "AI_Nuts_MS_MSNH_Finish_Double-Chamfer.png";
                                        break;
                                    case "Heavy Hex Jam Nut":
                                        imageFileName = "AI_Nuts_HN_HHJN_Finish_Double-Chamfer.png";
                                        break;
                                    case "Heavy Hex Slotted Nut":
                                        imageFileName = "AI_Nuts_HS_HHSN_Finish_Double-Chamfer.png";
                                        break;
                                    case "Heavy Square Nut":
                                        imageFileName = "AI_Nuts_SN_HSN_Finish_Double-Chamfer.png";
                                        break;
                                    case "Square Nut":
                                        imageFileName = "AI_Nuts_SN_SN_Finish_Double-Chamfer.png";
                                        break;
                                    default:
                                        imageFileName = "_Nuts___Finish_Double-Chamfer.png";
                                        break;
                                }
                                break;
                            // Unlike double chamfer, this switch has no default. Only the three
                            // listed nut titles get a single chamfer picture, and every other
                            // title gets none.
                            case "SINGLE CHAMFER":
                               
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Machine Screw Nut Hex":
                                        imageFileName= "AI_Nuts_MS_MSNH_Finish_Single-Chamfer.png"; 
                                        break;
                                    case "Heavy Square Nut":
                                        imageFileName= "AI_Nuts_SN_HSN_Finish_Single-Chamfer.png";
                                        break;
                                    case "Square Nut":
                                        imageFileName= "AI_Nuts_SN_SN_Finish_Single-Chamfer.png";
                                        break;

                                }
                                break;

                            // The chamfer and wing bolt end labels map straight to one file each,
                            // without any title or standard check.
                            case "CHAMFER":
                                imageFileName = "Finish_Chamfer.png";
                                break;

                            case "CHAMFERED END":
                                imageFileName = "KS_Wing_Bolt_type_chamfered_End.png";
                                break;

                            case "FLAT END":
                                imageFileName = "KS_Wing_Bolt_type_flat_End.png";
                                break;

                            case "ROUNDED END":
                                imageFileName = "KS_Wing_Bolt_type_Round_End.png";
                                break;

                            case "NO WASHER-FACE":
                                imageFileName = "_Bolts-and-Screws___Finish_No-Washer-face.png";
                                break;
                            // Washer face is split by family rather than by title. When the
                            // FamilyType property equals "Nuts" exactly, the nut drawing is used.
                            // Any other value, including null or a different case, gets the bolt
                            // drawing, so these two labels always produce a picture.
                            case "WASHER-FACED":
                            case "WASHER-FACE":
                                if (graphicDatasetItem.ToolboxFile.GetProperty(ToolboxProperties.FamilyType) == "Nuts")
                                    imageFileName = "_Nuts___Finish_Washer-face.png";
                                else
                                    imageFileName = "Finish_WasherFace.png";  
                                break;
                        }

                            break;

                    // Form letters A to C give the square key drawings. "Normal" and "Whitney"
                    // reuse the generic key pictures that the TYPE group also gives to "Full
                    // Radius" and "Flat Bottom".
                    case "FORM":
                        switch (graphicDatasetItem.DisplayText)
                        {
                            case "A":
                                imageFileName = "ISO_Keys_Parallel-Keys_Square-Key_Form_A.png";
                                break;
                            case "B":
                                imageFileName = "ISO_Keys_Parallel-Keys_Square-Key_Form_B.png";
                                break;
                            case "C":
                                imageFileName = "ISO_Keys_Parallel-Keys_Square-Key_Form_C.png";
                                break;
                            case "Normal":
                                imageFileName = "Key_Type_Round.png";
                                break;

                            case "Whitney":
                                imageFileName = "Key_Type_Flat.png";
                                break;
                        }
                        break;

                    // Head options are matched upper-cased and then split by title. "TYPE SZ" is
                    // the only choice here that maps straight to a file without a title check.
                    case "HEAD OPTIONS":
                        switch (StringUtil.MakeUpper(graphicDatasetItem.DisplayText))
                        {
                            case "INDENTED":
                                // Indented head pictures exist for two inch hex titles and their
                                // ANSI B18.6.7M counterparts. Any other title leaves the name
                                // empty.
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Hex Screw":
                                        imageFileName= "AI_BS_MS_Hex-Screw_Head-Options_Indented.png";
                                        break;
                                    case "Hex Washer Screw":
                                        imageFileName= "AI_BS_MS_Hex-Washer_Head-Options_Indented.png";
                                        break;
                                    case "Hex Flange Screw - ANSI B18.6.7M":
                                        imageFileName= "AM_BS_MS_Hex-Flange_Head-Options_Indented.png";
                                        break;
                                    case "Hex Screw - ANSI B18.6.7M":
                                        imageFileName = "AM_BS_MS_Hex-Screw_Head-Options_Indented.png";
                                        break;
                                }
                                break;

                            case "PLAIN":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                   
                                    case "Hex Screw":
                                        imageFileName= "AI_BS_MS_Hex-Screw_Head-Options_Plain.png";
                                        break;
                                    case "Hex Washer Screw":
                                        imageFileName= "AI_BS_MS_Hex-Washer_Head-Options_Plain.png";
                                        break;
                                    case "Hex Flange Screw - ANSI B18.6.7M":
                                        imageFileName= "AM_BS_MS_Hex-Flange_Head-Options_Plain.png";
                                        break;
                                    // The knurled thumb screw is the only non-hex title that has a
                                    // plain head picture.
                                    case "Knurled Thumb Screw - DIN 464":
                                        imageFileName= "DIN_BS_TS_Knurled-Thumb_Head-Options_Plain.png";
                                        break;
                                    case "Hex Screw - ANSI B18.6.7M":
                                        imageFileName = "AM_BS_MS_Hex-Screw_Head-Options_Plain.png";
                                        break;
                                }
                                break;

                            case "SLOTTED":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Hex Screw":
                                        imageFileName= "ai_bs_hexscrew_headoption_slotted.png";
                                        break;
                                    case "Hex Washer Screw":
                                        imageFileName= "ai_bs_hws_headoption_slotted.png";
                                        break;
                                    // "Hex Flange Screw" is matched only to set an empty name,
                                    // which gives null. It is a different text from "Hex Flange
                                    // Screw - ANSI B18.6.7M", so that ANSI part matches nothing in
                                    // this branch and also gets no picture.
                                    case "Hex Flange Screw":
                                        imageFileName= "";
                                        break;
                                }
                                break;

                            case "SLOTTED AND INDENTED":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Hex Screw":
                                        imageFileName = "ai_bs_hexscrew_headoption_slottedindented.png";
                                        break;
                                    case "Hex Washer Screw":
                                        imageFileName= "AI_BS_HWS_HeadOption_SlottedIndented.png";
                                        break;
                                    case "Hex Flange Screw":
                                        imageFileName= "";  
                                        break;
                                }
                                break;

                            case "TYPE SZ":
                                imageFileName= "DIN_BS_TS_Knurled-Thumb_Head-Options_Type-Sz.png" ;
                                break;
                        }
                        break;

                    // Head type labels are matched with exact case, including the lower-case
                    // "head". Only the two hex tapping screw titles have drawings.
                    case "HEAD TYPE":
                        switch (graphicDatasetItem.DisplayText)
                        {
                            case "Indented head":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Hex Flange Head Tapping Screw":
                                        imageFileName= "AM_BS_STS_HexFlangeTapping_Head-type_Indented.png";
                                        break;
                                    case "Hex Head Tapping Screw":
                                        imageFileName = "AM_BS_STS_HexHeadTapping_Head-type_Indented.png";
                                        break;
                                }
                                break;

                            case "Plain head":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Hex Flange Head Tapping Screw":
                                        imageFileName= "AM_BS_STS_HexFlangeTapping_Head-type_Plain.png";
                                        break;
                                    case "Hex Head Tapping Screw":
                                        imageFileName = "AM_BS_STS_HexHeadTapping_Head-type_Plain.png";
                                        break;
                                }
                                break;
                        }
                        break;

                    // Hole type has one picture per choice, with no title check. The labels must
                    // match exactly, including the hyphen and the letter.
                    case "HOLE TYPE":
                        switch (graphicDatasetItem.DisplayText)
                        {
                            case "Type R-Round":
                                imageFileName= "DIN_Washers_Timber_Rnd_Hole-Type_Type-R-rnd.png";
                                break;
                            case "Type V-Square":
                                imageFileName= "DIN_Washers_Timber_Rnd_Hole-Type_Type-V-sq.png";
                                break;
                        }
                        break;
                    // "None", "One Side" and "Both Sides" share one picture each across all parts.
                    // "Type A" to "Type C" split by gear title, and only the helical and spur gear
                    // titles get a drawing.
                    case "HUB STYLE":
                        switch (graphicDatasetItem.DisplayText)
                        {
                            case "None":
                                imageFileName = "____Hub-Style_None.png";
                                break;
                            case "One Side":
                                imageFileName= "____Hub-Style_One-Side.png";
                                break;
                            case "Both Sides":
                                imageFileName= "____Hub-Style_Both-Sides.png";
                                break;
                            case "Type A":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Helical Gear":
                                        imageFileName = "___Helical-Gear_Hub-Style_Type-A.png";
                                        break;
                                    case "Spur Gear":
                                        imageFileName = "___Spur-Gear_Hub-Style_Type-A.png";
                                        break;
                                }
                                break;

                            case "Type B":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Helical Gear":
                                        imageFileName = "___Helical-Gear_Hub-Style_Type-B.png";
                                        break;
                                    case "Spur Gear":
                                        imageFileName = "___Spur-Gear_Hub-Style_Type-B.png";
                                        break;
                                }
                                break;

                            case "Type C":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Helical Gear":
                                        imageFileName = "___Helical-Gear_Hub-Style_Type-C.png";
                                        break;
                                    case "Spur Gear":
                                        imageFileName = "___Spur-Gear_Hub-Style_Type-C.png";
                                        break;
                                }
                                break;

                        }
                        break;

                    // Key end type knows only A and C. Any other letter, including B, gives no
                    // picture.
                    case "KEY END TYPE":
                        switch (graphicDatasetItem.DisplayText)
                        {
                            case "A":
                                imageFileName= "JIS_Keys_ParallelKeys_Parallel_Key-End-Type_A.png";
                                break;
                            case "C":
                                imageFileName= "JIS_Keys_ParallelKeys_Parallel_Key-End-Type_C.png";
                                break;
                        }
                        break;

                    // Keyway choices map straight to shared pictures. The number in parentheses is
                    // part of the matched text.
                    case "KEYWAY":
                        switch (graphicDatasetItem.DisplayText)
                        {
                            case "None":
                                imageFileName= "____Keyway_None.png";
                                break;
                            case "Rectangular(1)":
                                imageFileName = "____Keyway_Rectangular(1).png";
                                break;
                            case "Rectangular(2)":
                                imageFileName= "____Keyway_Rectangular(2).png";
                                break;
                            case "Square(1)":
                                imageFileName = "____Keyway_Square(1).png";
                                break;
                            case "Square(2)":
                                imageFileName = "____Keyway_Square(2).png";
                                break;
                        }
                        break;

                    // Knurl display splits by title for both choices. Only the two DIN knurled
                    // thumb screw titles have drawings.
                    case "KNURL DISPLAY":
                        switch (graphicDatasetItem.DisplayText)
                        {
                            case "Detailed":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Knurled Thin Thumb Screw - DIN 653":
                                        imageFileName = "DIN_BS_TS_Knurled-Thin_Knurl-Display_Detailed.png";
                                        break;
                                    case "Knurled Thumb Screw - DIN 464":
                                        imageFileName = "DIN_BS_TS_Knurled-Thumb_Knurl-Disp_Detailed.png";
                                        break;
                                }
                                break;

                            case "Simplified":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Knurled Thin Thumb Screw - DIN 653":
                                        imageFileName= "DIN_BS_TS_Knurled-Thin_Knurl-Display_Simp.png";
                                        break;
                                    case "Knurled Thumb Screw - DIN 464":
                                        imageFileName = "DIN_BS_TS_Knurled-Thumb_Knurl-Disp_Simplified.png";
                                        break;
                                }
                                break;
                        }
                        break;

                    // Long tab bend has one picture per direction, with no title check.
                    case "LONG TAB BEND":
                        switch (graphicDatasetItem.DisplayText)
                        {
                            case "Bend down":
                                imageFileName= "DIN_Washers_Tab-Lock_LongTabBend_Bend-dn.png";
                                break;
                            case "Bend up":
                                imageFileName= "DIN_Washers_Tab-Lock_LongTabBend_Bend-up.png";
                                break;
                        }
                        break;

                    // Model number A and B split by title. The four double end stud titles share
                    // one file per letter. Round nuts, split washers and weld studs each have
                    // their own file.
                    case "MODEL NUMBER":
                        switch (graphicDatasetItem.DisplayText)
                        {
                            case "A":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Round nuts with drilled holes in one face GB/T 815-1988":
                                        imageFileName= "GB_Nuts_Round-Nuts_Round-nuts_Model-Number_A.png";
                                        break;
                                    case "Washers with split GB/T 851-1988":
                                        imageFileName= "GB_Washer_SplitType_A.png";
                                        break;
                                    case "Double end studs bm=1.25d GB/T898-1988":
                                        imageFileName= "GB_BS_Studs__Model-Number_A.png";
                                        break;
                                    case "Double end studs bm=1.5d GB/T899-1988":
                                        imageFileName= "GB_BS_Studs__Model-Number_A.png";
                                        break;
                                    case "Double end studs bm=1d GB/T897-1988":
                                        imageFileName= "GB_BS_Studs__Model-Number_A.png";
                                        break;
                                    case "Double end studs bm=2d GB/T900-1988":
                                        imageFileName= "GB_BS_Studs__Model-Number_A.png";
                                        break;
                                    case "Weld studs for manual welding GB/T902.1-1989":
                                        imageFileName = "GB_BS_Studs_Weldstudsformanualwelding_Model_A.png";
                                        break;
                                }
                                break;

                            case "B":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Round nuts with drilled holes in one face GB/T 815-1988":
                                        imageFileName= "GB_Nuts_Round-Nuts_Round-nuts_Model-Number_B.png";
                                        break;
                                    case "Washers with split GB/T 851-1988":
                                        imageFileName= "gb_washer_splittype_b.png";
                                        break;
                                    case "Double end studs bm=1.25d GB/T898-1988":
                                        imageFileName= "GB_BS_Studs__Model-Number_B.png";
                                        break;
                                    case "Double end studs bm=1.5d GB/T899-1988":
                                        imageFileName= "GB_BS_Studs__Model-Number_B.png";
                                        break;
                                    case "Double end studs bm=1d GB/T897-1988":
                                        imageFileName= "GB_BS_Studs__Model-Number_B.png";
                                        break;
                                    case "Double end studs bm=2d GB/T900-1988":
                                        imageFileName= "GB_BS_Studs__Model-Number_B.png";
                                        break;
                                    case "Weld studs for manual welding GB/T902.1-1989":
                                        imageFileName= "GB_BS_Studs_Weldstudsformanualwelding_Model_B.png";
                                        break;
                                }
                                break;
                        }
                        break;

                    // Pulley style maps the flanged and unflanged choices straight to shared
                    // pictures.
                    case "PULLEY STYLE":
                        switch (graphicDatasetItem.DisplayText)
                        {
                            case "Flanged":
                                imageFileName= "AI_PT_TBP_TBeltPulley_PulleyStyle_Flanged.png";
                                break;
                            case "Unflanged":
                                imageFileName= "AI_PT_TBP_TBeltPulley_PulleyStyle_Unflanged.png";
                                break;
                        }
                        break;
                    // Screw end type pictures are also reused by the ISO 14587 branches of tip
                    // type, so renaming these files affects both groups.
                    case "SCREW END TYPE":
                        switch (graphicDatasetItem.DisplayText)
                        {
                            case "Cone End":
                                imageFileName= "DIN_BS_STS_Screw-End-Type_Cone-End.png";
                                break;
                            case "Flat End":
                                imageFileName= "DIN_BS_STS_Screw-End-Type_Flat-End.png";
                                break;
                            case "Rounded":
                                imageFileName= "DIN_BS_STS_Screw-End-Type_Rounded.png";
                                break;
                        }
                        break;

                    // Slot numbers A and B map straight to the knurled thumb drawings. H and Z
                    // split by title, and the two GB/T 819 countersunk titles share one file per
                    // letter.
                    case "SLOT NUMBER":
                        switch (graphicDatasetItem.DisplayText)
                        {
                            case "A":
                                imageFileName= "GB_BS_waisted-shank_Knurled-thumb_SlotNum_A.png";
                                break;
                            case "B":
                                imageFileName= "GB_BS_waisted-shank_Knurled-thumb_SlotNum_B.png";
                                break;
                            case "H":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Cross recessed cheese head screws GB/T822-2000":
                                        imageFileName= "GB_BS_MS_cheese-head_Slot-Number_H.png";
                                        break;
                                    case "Cross recessed countersunk head screws GB/T 819.1-2000":
                                        imageFileName= "GB_BS_MS_countersunk-head_Slot-Number_H.png";
                                        break;
                                    case "Cross recessed countersunk head screws GB/T 819.2-2000":
                                        imageFileName= "GB_BS_MS_countersunk-head_Slot-Number_H.png";
                                        break;
                                    case "Cross recessed pan head screws GB/T818-2000":
                                        imageFileName= "GB_BS_MS_pan-head_Slot-Number_H.png";
                                        break;
                                    case "Cross recessed raised countersunk head screws GB/T 820-2000":
                                        imageFileName= "GB_BS_MS_raised-csk-head_Slot-Number_H.png";
                                        break;
                                    case "Cross recessed countersunk head GB/T15856.2-1995":
                                        imageFileName= "GB_BS_tapping_csk-head_Slot-Number_H.png";
                                        break;
                                    case "Cross recessed pan head GB/T 15856.1-1995":
                                        imageFileName= "GB_BS_tapping_panhead_Slot-Number_H.png";
                                        break;
                                    case "Cross recessed raised countersunk head GB/T15856.3-1995":
                                        imageFileName = "GB_BS_tapping_raised-csk-head_Slot-Number_H.png";
                                        break;
                                }
                                break;

                            case "Z":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Cross recessed cheese head screws GB/T822-2000":
                                        imageFileName= "GB_BS_MS_cheese-head_Slot-Number_Z.png";
                                        break;
                                    case "Cross recessed countersunk head screws GB/T 819.1-2000":
                                        imageFileName= "GB_BS_MS_countersunk-head_Slot-Number_Z.png";
                                        break;
                                    case "Cross recessed countersunk head screws GB/T 819.2-2000":
                                        imageFileName= "GB_BS_MS_countersunk-head_Slot-Number_Z.png";
                                        break;
                                    case "Cross recessed pan head screws GB/T818-2000":
                                        imageFileName= "GB_BS_MS_pan-head_Slot-Number_Z.png";
                                        break;
                                    case "Cross recessed raised countersunk head screws GB/T 820-2000":
                                        imageFileName= "GB_BS_MS_raised-csk-head_Slot-Number_Z.png";
                                        break;
                                    case "Cross recessed countersunk head GB/T15856.2-1995":
                                        imageFileName= "GB_BS_tapping_csk-head_Slot-Number_Z.png";
                                        break;
                                    case "Cross recessed pan head GB/T 15856.1-1995":
                                        imageFileName= "GB_BS_tapping_panhead_Slot-Number_Z.png";
                                        break;
                                    case "Cross recessed raised countersunk head GB/T15856.3-1995":
                                        imageFileName = "GB_BS_tapping_raised-csk-head_Slot-Number_Z.png";
                                        break;
                                }
                                break;

                        }
                        break;

                    // Sprocket type is resolved in two steps: the standard property picks a set of
                    // titles, then the title picks the file. Example: "Type B" with standard "ISO"
                    // and title "Short Pitch Roller Chain - Simple ISO 606" gives
                    // ISO_PT_CW_SPitchRoller-S_SprocketType_Type-B.png. A standard other than DIN,
                    // ISO or JIS gives no picture.
                    case "SPROCKET TYPE":
                        switch (graphicDatasetItem.DisplayText)
                        {
                            case "Type A":
                                switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.StandardProperty))
                                {
                                    case "DIN":
                                        switch (graphicDatasetItem.ToolboxFile.Title)
                                        {
                                            case "American Type Roller Chain - Duplex DIN 8188-1":
                                                imageFileName= "DIN_PT_CW_AT-Duplex_Sprocket-Type_Type-A.png";
                                                break;
                                            case "American Type Roller Chain - Simple DIN 8188-1":
                                                imageFileName= "DIN_PT_CW_AT-Simple_Sprocket-Type_Type-A.png";
                                                break;
                                            case "American Type Roller Chain - Triplex DIN 8188-1":
                                                imageFileName= "DIN_PT_CW_AT-Triplex_Sprocket-Type_Type-A.png";
                                                break;

                                            case "European Type Roller Chain - Duplex DIN 8187-1":
                                                imageFileName= "DIN_PT_CW_ET-Duplex_Sprocket-Type_Type-A.png";
                                                break;
                                            case "European Type Roller Chain - Simple DIN 8187-1":
                                                imageFileName= "DIN_PT_CW_ET-Simple_Sprocket-Type_Type-A.png";
                                                break;
                                            case "European Type Roller Chain - Triplex DIN 8187-1":
                                                imageFileName= "DIN_PT_CW_ET-Triplex_Sprocket-Type_Type-A.png";
                                                break;
                                            // The two spaces inside this title are part of the
                                            // matched text, so a title written with a single space
                                            // finds nothing.
                                            case "Double Pitch Roller Chain  DIN 8181":
                                                imageFileName= "DIN_PT_CW_Chain_Sprocket-Type_Type-A.png";
                                                break;
                                        }
                                        break;
                                    case "ISO":
                                        switch (graphicDatasetItem.ToolboxFile.Title)
                                        {
                                            case "Double Pitch Conveyor Chain  ISO 1275":
                                                imageFileName= "ISO_PT_CW_DPitchConveyor_SprocketType_Type-A.png";
                                                break;
                                            case "Double Pitch Roller Chain  ISO 1275":
                                                imageFileName= "ISO_PT_CW_DPitchRoller_SprocketType_Type-A.png";
                                                break;
                                            case "Short Pitch Roller Chain - Duplex ISO 606":
                                                imageFileName= "ISO_PT_CW_SPitchRoller-D_SprocketType_Type-A.png";
                                                break;
                                            case "Short Pitch Roller Chain - Simple ISO 606":
                                                imageFileName= "ISO_PT_CW_SPitchRoller-S_SprocketType_Type-A.png";
                                                break;
                                            case "Short Pitch Roller Chain - Triplex ISO 606":
                                                imageFileName= "ISO_PT_CW_SPitchRoller-T_SprocketType_Type-A.png";
                                                break;
                                        }
                                        break;
                                    // For the JIS standard one file serves every title, so no
                                    // title switch is needed.
                                    case "JIS":
                                        imageFileName= "JIS_PT_Chain-Sprockets_Sprocket-Type_Type-A.png";
                                        break;
                                }
                                break;

                            // Type B repeats the type A layout, with the same titles and the same
                            // standards, and swaps the final letter of each file name.
                            case "Type B":
                                switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.StandardProperty))
                                {
                                    case "DIN":
                                        switch (graphicDatasetItem.ToolboxFile.Title)
                                        {
                                            case "American Type Roller Chain - Duplex DIN 8188-1":
                                                imageFileName= "DIN_PT_CW_AT-Duplex_Sprocket-Type_Type-B.png";
                                                break;
                                            case "American Type Roller Chain - Simple DIN 8188-1":
                                                imageFileName= "DIN_PT_CW_AT-Simple_Sprocket-Type_Type-B.png";
                                                break;
                                            case "American Type Roller Chain - Triplex DIN 8188-1":
                                                imageFileName= "DIN_PT_CW_AT-Triplex_Sprocket-Type_Type-B.png";
                                                break;
                                            case "European Type Roller Chain - Duplex DIN 8187-1":
                                                imageFileName= "DIN_PT_CW_ET-Duplex_Sprocket-Type_Type-B.png";
                                                break;
                                            case "European Type Roller Chain - Simple DIN 8187-1":
                                                imageFileName= "DIN_PT_CW_ET-Simple_Sprocket-Type_Type-B.png";
                                                break;
                                            case "European Type Roller Chain - Triplex DIN 8187-1":
                                                imageFileName= "DIN_PT_CW_ET-Triplex_Sprocket-Type_Type-B.png";
                                                break;
                                            case "Double Pitch Roller Chain  DIN 8181":
                                                imageFileName= "DIN_PT_CW_Chain_Sprocket-Type_Type-B.png";
                                                break;
                                        }
                                        break;

                                    case "ISO":
                                        switch (graphicDatasetItem.ToolboxFile.Title)
                                        {
                                            case "Double Pitch Conveyor Chain  ISO 1275":
                                                imageFileName= "ISO_PT_CW_DPitchConveyor_SprocketType_Type-B.png";
                                                break;
                                            case "Double Pitch Roller Chain  ISO 1275":
                                                imageFileName= "ISO_PT_CW_DPitchRoller_SprocketType_Type-B.png";
                                                break;
                                            case "Short Pitch Roller Chain - Duplex ISO 606":
                                                imageFileName = "ISO_PT_CW_SPitchRoller-D_SprocketType_Type-B.png";
                                                break;
                                            case "Short Pitch Roller Chain - Simple ISO 606":
                                                imageFileName = "ISO_PT_CW_SPitchRoller-S_SprocketType_Type-B.png";
                                                break;
                                            case "Short Pitch Roller Chain - Triplex ISO 606":
                                                imageFileName = "ISO_PT_CW_SPitchRoller-T_SprocketType_Type-B.png";
                                                break;
                                        }
                                        break;
                                    case "JIS":
                                        imageFileName = "JIS_PT_Chain-Sprockets_Sprocket-Type_Type-B.png";
                                        break;
                                }
                                break;

                            // Type C follows the same two-step pattern. Adding a chain title means
                            // adding it to all three sprocket type branches so that each choice
                            // has a picture.
                            case "Type C":
                                switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.StandardProperty))
                                {
                                    case "DIN":
                                        switch (graphicDatasetItem.ToolboxFile.Title)
                                        {
                                            case "American Type Roller Chain - Duplex DIN 8188-1":
                                                imageFileName= "DIN_PT_CW_AT-Duplex_Sprocket-Type_Type-C.png";
                                                break;
                                            case "American Type Roller Chain - Simple DIN 8188-1":
                                                imageFileName= "DIN_PT_CW_AT-Simple_Sprocket-Type_Type-C.png";
                                                break;
                                            case "American Type Roller Chain - Triplex DIN 8188-1":
                                                imageFileName= "DIN_PT_CW_AT-Triplex_Sprocket-Type_Type-C.png";
                                                break;
                                            case "European Type Roller Chain - Duplex DIN 8187-1":
                                                imageFileName= "DIN_PT_CW_ET-Duplex_Sprocket-Type_Type-C.png";
                                                break;
                                            case "European Type Roller Chain - Simple DIN 8187-1":
                                                imageFileName= "DIN_PT_CW_ET-Simple_Sprocket-Type_Type-C.png";
                                                break;
                                            case "European Type Roller Chain - Triplex DIN 8187-1":
                                                imageFileName= "DIN_PT_CW_ET-Triplex_Sprocket-Type_Type-C.png";
                                                break;
                                            case "Double Pitch Roller Chain  DIN 8181":
                                                imageFileName= "DIN_PT_CW_Chain_Sprocket-Type_Type-C.png";
                                                break;
                                        }
                                        break;
                                    case "ISO":
                                        switch (graphicDatasetItem.ToolboxFile.Title)
                                        {
                                            case "Double Pitch Conveyor Chain  ISO 1275":
                                                imageFileName = "ISO_PT_CW_DPitchConveyor_SprocketType_Type-C.png";
                                                break;
                                            case "Double Pitch Roller Chain  ISO 1275":
                                                imageFileName = "ISO_PT_CW_DPitchRoller_SprocketType_Type-C.png";
                                                break;
                                            case "Short Pitch Roller Chain - Duplex ISO 606":
                                                imageFileName = "ISO_PT_CW_SPitchRoller-D_SprocketType_Type-C.png";
                                                break;
                                            case "Short Pitch Roller Chain - Simple ISO 606":
                                                imageFileName = "ISO_PT_CW_SPitchRoller-S_SprocketType_Type-C.png";
                                                break;
                                            case "Short Pitch Roller Chain - Triplex ISO 606":
                                                imageFileName = "ISO_PT_CW_SPitchRoller-T_SprocketType_Type-C.png";
                                                break;
                                        }
                                        break;
                                    case "JIS":
                                        imageFileName= "JIS_PT_Chain-Sprockets_Sprocket-Type_Type-C.png";
                                        break;
                                }
                                break;
                        }
                        break;

                    // Style letters A and B give the wing nut drawings. "Normal Style" and
                    // "Permitted Style" give the hexagon nut drawings. None of them checks the
                    // title.
                    case "STYLE":
                        switch (graphicDatasetItem.DisplayText)
                        {
                            case "A":
                                imageFileName= "GB_Nuts_Special-Nuts_Wing-nuts_Style_A.png";
                                break;
                            case "B":
                                imageFileName= "GB_Nuts_Special-Nuts_Wing-nuts_Style_B.png";
                                break;
                            case "Normal Style":
                                imageFileName= "GB_Nuts_Hexagon-Nuts__Style_Normal-Style.png";
                                break;
                            case "Permitted Style":
                                imageFileName= "GB_Nuts_Hexagon-Nuts__Style_Permitted-Style.png";
                                break;
                        }
                        break;

                    // Thread display pictures are shared by every threaded part. The labels are
                    // matched with exact case.
                    case "THREAD DISPLAY":
                        switch (graphicDatasetItem.DisplayText)
                        {
                            case "Simplified":
                                imageFileName= "Simplified_Threads.png";
                                break;
                            case "Schematic":
                                imageFileName= "Schematic_Threads.png";
                                break;
                            case "Cosmetic":
                                imageFileName= "Cosmetic_Threads.png";
                                break;
                        }
                        break;

                    // Most tip letters branch on the standard property with an "Ansi Metric" case
                    // and a default, so every standard gets a name for them. BP and G map straight
                    // to a file without reading the standard.
                    case "TIP TYPE":
                        switch (graphicDatasetItem.DisplayText)
                        {
                            case "AB":
                                switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.StandardProperty))
                                {
                                    case "Ansi Metric":
                                        imageFileName = "__Self-Tapping-Screws__Tip-Type_AB.png ";
                                        break;
                                    default:
                                        imageFileName = "__Self-Tapping-Screws__Tip-Type_AB.png";
                                        break;
                                }
                                break;

                            case "B":
                                switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.StandardProperty))
                                {
                                    case "Ansi Metric":
                                        imageFileName= "__Self-Tapping-Screws__Tip-Type_B.png ";
                                        break;
                                    default:
                                        imageFileName= "__Self-Tapping-Screws__Tip-Type_B.png";
                                        break;
                                }
                                break;

                            case "BF":
                                switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.StandardProperty))
                                {
                                    case "Ansi Metric":
                                        imageFileName= "__Self-Tapping-Screws__Tip-Type_BF.png ";
                                        break;
                                    default:
                                        imageFileName= "__Self-Tapping-Screws__Tip-Type_BF.png";
                                        break;
                                }
                                break;

                            case "BP":
                                imageFileName= "__Self-Tapping-Screws__Tip-Type_BP.png";
                                break;
                            case "G":
                                imageFileName= "__Self-Tapping-Screws__Tip-Type_G.png";
                                break;
                            case "BT":
                                switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.StandardProperty))
                                {
                                    case "Ansi Metric":
                                        imageFileName= "__Self-Tapping-Screws__Tip-Type_BT.png ";
                                        break;
                                    default:
                                        imageFileName= "__Self-Tapping-Screws__Tip-Type_BT.png";
                                        break;
                                }
                                break;

                            case "D":
                                switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.StandardProperty))
                                {
                                    case "Ansi Metric":
                                        imageFileName= "__Self-Tapping-Screws__Tip-Type_D.png ";
                                        break;
                                    default:
                                        imageFileName= "__Self-Tapping-Screws__Tip-Type_D.png";
                                        break;
                                }
                                break;

                            case "F":
                                switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.StandardProperty))
                                {
                                    case "Ansi Metric":
                                        imageFileName= "__Self-Tapping-Screws__Tip-Type_F.png ";
                                        break;
                                    default:
                                        imageFileName= "__Self-Tapping-Screws__Tip-Type_F.png";
                                        break;
                                }
                                break;

                            case "T":
                                switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.StandardProperty))
                                {
                                    case "Ansi Metric":
                                        imageFileName= "__Self-Tapping-Screws__Tip-Type_T.png ";
                                        break;
                                    default:
                                        imageFileName= "__Self-Tapping-Screws__Tip-Type_T.png";
                                        break;
                                }
                                break;

                            // Type C, F and R reuse the lettered tip drawings. The standard is
                            // matched case-sensitively, so "iso" and "ISO" are separate labels.
                            // For type C every path ends at the AB picture, whatever the standard
                            // or title.
                            case "Type C":
                                switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.StandardProperty))
                                {
                                    case "iso":
                                        imageFileName= "__Self-Tapping-Screws__Tip-Type_AB.png ";
                                        break;
                                    case "ISO":
                                        switch (graphicDatasetItem.ToolboxFile.Title)
                                        {
                                            case "Hexalobular Socket Raised Countersunk Tapping Screw ISO 14587":
                                                imageFileName= "__Self-Tapping-Screws__Tip-Type_AB.png";
                                                break;
                                            default:
                                                imageFileName= "__Self-Tapping-Screws__Tip-Type_AB.png";
                                                break;
                                        }
                                        break;
                                    default:
                                        imageFileName= "__Self-Tapping-Screws__Tip-Type_AB.png";
                                        break;
                                }
                                break;

                            // Example: standard "ISO" with the ISO 14587 title gives the flat end
                            // screw picture. "ISO" with another title gives tip B, and so does
                            // "iso". Any other standard falls to tip F, so the result depends on
                            // the exact case of the standard text.
                            case "Type F":
                                switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.StandardProperty))
                                {
                                    case "iso":
                                        imageFileName= "__Self-Tapping-Screws__Tip-Type_B.png ";
                                        break;
                                    case "ISO":
                                        switch (graphicDatasetItem.ToolboxFile.Title)
                                        {
                                            case "Hexalobular Socket Raised Countersunk Tapping Screw ISO 14587":
                                                imageFileName= "DIN_BS_STS_Screw-End-Type_Flat-End.png";
                                                break;
                                            default:
                                                imageFileName= "__Self-Tapping-Screws__Tip-Type_B.png";
                                                break;
                                        }
                                        break;
                                    default:
                                        imageFileName= "__Self-Tapping-Screws__Tip-Type_F.png";
                                        break;
                                }
                                break;

                            // Type R gives the ISO 14587 title, under standard "ISO", the rounded
                            // screw end picture. Every other combination gets tip BP.
                            case "Type R":
                                switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.StandardProperty))
                                {
                                    case "ISO":
                                        switch (graphicDatasetItem.ToolboxFile.Title)
                                        {
                                            case "Hexalobular Socket Raised Countersunk Tapping Screw ISO 14587":
                                                imageFileName = "DIN_BS_STS_Screw-End-Type_Rounded.png";
                                                break;
                                            default:
                                                imageFileName = "__Self-Tapping-Screws__Tip-Type_BP.png";
                                                break;
                                        }
                                        break;
                                    default:
                                        imageFileName = "__Self-Tapping-Screws__Tip-Type_BP.png";
                                        break;
                                }
                                break;
                        }
                        break;
                    // Tooth tip form maps its two choices to sprocket drawings. The parentheses
                    // are part of the matched text.
                    case "TOOTH TIP FORM":
                        switch (graphicDatasetItem.DisplayText)
                        {
                            case "Rounded(topped)":
                                imageFileName= "AI_PT_CS_SLS_ToothTipForm_Rounded-Topped.png";
                                break;
                            case "Square(turned)":
                                imageFileName= "AI_PT_CS_SLS_ToothTipForm_Square-Turned.png";
                                break;
                        }
                        break;

                    // The TYPE group matches DisplayText with exact case and holds labels from
                    // many unrelated families. Letters A, B, C and J need further keys because the
                    // same letter names different drawings for keys, washers, pins, gears and
                    // bolts. The longer labels map straight to one file.
                    case "TYPE":
                        switch (graphicDatasetItem.DisplayText)
                        {
                            case "A":

                                // For letter A the standard property is checked first. Any
                                // standard other than DIN, the two ANSI values, GB, KS and IS
                                // leaves the name empty.
                                switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.StandardProperty))
                                {
                                    case "DIN":

                                        // The family type is read once here to test whether it is
                                        // null or empty. When it is present, the switch below
                                        // reads it again and chooses washer, pin or bolt drawings.
                                        // When it is missing, the component type is used instead,
                                        // so files without a family value can still get a picture.
                                        string strFamiliesType = graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.FamilyType);
                                        if (!string.IsNullOrEmpty(strFamiliesType))
                                        {
                                            switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.FamilyType))
                                            {
                                                // For washers, two titles have toothed lock
                                                // drawings. The default gives every other washer
                                                // title the generic DIN washer type A picture.
                                                case "Washers":
                                                    switch (graphicDatasetItem.ToolboxFile.Title)
                                                    {
                                                        case "Washer - Serrated Lock - DIN 6798":
                                                            imageFileName = "DIN_Washers_Toothed-Lock_Serrated-Lock_Type_A.png";
                                                            break;
                                                        case "Washer - Toothed Lock Type A J":
                                                            imageFileName = "DIN_Washers_Toothed-Lock_Toothed-Lock_Type_A.png";
                                                            break;
                                                        default:
                                                            imageFileName = "DIN_Washers___Type_A.png";
                                                            break;
                                                    }

                                                    break;
                                                case "Pins":
                                                    // For pins, the pin type property decides. Only
                                                    // "Rivets" and "Parallel" give a file, and the
                                                    // default leaves the name empty, so other pin types
                                                    // show nothing.
                                                    switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.PinType))
                                                    {
                                                        case "Rivets":
                                                            imageFileName = "DIN_Pins_Rivets__Type_A.png";
                                                            break;
                                                        case "Parallel":
                                                            imageFileName = "DIN_Pins_Parallel_Parallel-Pin_Type_A.png";
                                                            break;
                                                        default:
                                                            break;
                                                    }

                                                    break;
                                                // A family other than washers, pins or bolts and
                                                // screws matches no label and leaves the name empty.
                                                case "Bolts and Screws":
                                                    imageFileName = "DIN_Eyebolt_444_Type_A.png";  // only one type of graphic for bolts
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            // based on comp file type
                                            switch (graphicDatasetItem.ToolboxFile.ComponentType)
                                            {
                                                // This branch does the same job as the family
                                                // branch, using the component type instead. The
                                                // toothed lock title here includes the " - DIN 6797"
                                                // suffix, while the family branch expects it
                                                // without, so a given title gets the toothed lock
                                                // picture from only one of the two paths and the
                                                // generic washer picture from the other.
                                                case ToolboxComponentType.eSM_COMPONENT_WASHERS:
                                                    switch (graphicDatasetItem.ToolboxFile.Title)
                                                    {
                                                        case "Washer - Serrated Lock - DIN 6798":
                                                            imageFileName = "DIN_Washers_Toothed-Lock_Serrated-Lock_Type_A.png";
                                                            break;
                                                        case "Washer - Toothed Lock Type A J - DIN 6797":
                                                            imageFileName = "DIN_Washers_Toothed-Lock_Toothed-Lock_Type_A.png";
                                                            break;
                                                        default:
                                                            imageFileName = "DIN_Washers___Type_A.png";
                                                            break;
                                                    }
                                                    break;
                                                case ToolboxComponentType.eSM_COMPONENT_PINS:
                                                    switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.PinType))
                                                    {
                                                        case "Rivets":
                                                            imageFileName = "DIN_Pins_Rivets__Type_A.png";
                                                            break;
                                                        case "Parallel":
                                                            imageFileName = "DIN_Pins_Parallel_Parallel-Pin_Type_A.png";
                                                            break;
                                                        default:
                                                            break;
                                                    }
                                                    break;
                                                case ToolboxComponentType.eSM_COMPONENT_BOLTS_AND_SCREWS:
                                                    imageFileName = "DIN_Eyebolt_444_Type_A.png";  // only one type of graphic for bolts
                                                    break;
                                                // The burrs component type gets the same eyebolt
                                                // drawing as bolts and screws. Any other component
                                                // type leaves the name empty.
                                                case ToolboxComponentType.eSM_COMPONENT_BURRS:
                                                    imageFileName = "DIN_Eyebolt_444_Type_A.png";  // only one type of graphic for bolts
                                                    break;

                                            }
                                        }
                                        break;

                                    // Both ANSI standards share one branch, and only the "Washers"
                                    // family gets a picture under letter A.
                                    case "Ansi Metric":
                                    case "Ansi Inch":
                                        switch (graphicDatasetItem.ToolboxFile.GetProperty(sldtoolboxdata.ToolboxProperties.FamilyType))
                                        {
                                            case "Washers":
                                                imageFileName = "Toothed-Washer_Type-A.png";
                                                break;
                                        }
                                        break;

                                    // For GB, the feather key title has its own type A drawing.
                                    // Three other key titles share the taper key type A drawing.
                                    case "GB":
                                        switch (graphicDatasetItem.ToolboxFile.Title)
                                        {
                                            case "Feather keys GB1097-79":
                                                imageFileName = "GB_PinsKeys_Parallel-Keys_Feather-Keys_Type_A.png";
                                                break;
                                            case "Plain parallel keys GB1096-79":
                                            case "Thin flat keys GB1567-79":
                                            case "Taper keys for general use GB1564-79":
                                                imageFileName = "GB_PinsKeys_Taper-Keys_Taper-key_Type_Type-A.png";
                                                break;
                                        }
                                        break;

                                    // The two KS gear titles reuse the helical gear hub style type
                                    // A picture, the same file the hub style group uses.
                                    case "KS":
                                        switch (graphicDatasetItem.ToolboxFile.Title)
                                        {
                                            case "Helical Gear KS B 1415":
                                            case "Spur Gear KS B 1414":
                                                imageFileName = "___Helical-Gear_Hub-Style_Type-A.png";
                                                break;
                                        }
                                        break;
                                    // The IS standard has separate type A files for the spring
                                    // lock washer and the two clevis pin titles.
                                    case "IS":
                                        switch (graphicDatasetItem.ToolboxFile.Title)
                                        {
                                            case "Spring Lock Washer IS 3063":
                                                imageFileName = "IS_Spring_Lock_Washer_IS_3063_Type_A.png";
                                                break;
                                            case "Clevis Pin IS 6862":
                                                imageFileName = "is_pins_clevis_type-a.png";
                                                break;
                                            case "Clevis Pin with Head IS 6863":
                                                imageFileName = "is_pins_clevis-with-head_type-a.png";
                                                break;
                                        }
                                        break;
                                }
                                break;

                            // Type B checks no standard or family: the title alone chooses among
                            // GB keys, tooth lock washers, the DIN 444 eyebolt, KS gears and IS
                            // parts. An unlisted title gives no picture.
                            case "B":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Feather keys GB1097-79":
                                        imageFileName = "GB_PinsKeys_Parallel-Keys_Feather-Keys_Type_B.png";
                                        break;
                                    case "Plain parallel keys GB1096-79":
                                    case "Thin keys GB1566-2003":
                                    case "Thin flat keys GB1567-79":
                                    case "Taper keys for general use GB1564-79":
                                        imageFileName = "GB_PinsKeys_Taper-Keys_Taper-key_Type_Type-B.png";
                                        break;
                                    
                                    case "External Tooth Lock Washer":
                                    case "Internal Tooth Lock Washer":
                                    case "Heavy Internal Tooth Lock":
                                    case "Internal Tooth Lock":
                                        imageFileName = "Toothed-Washer_Type-B.png";
                                        break;

                                    // The DIN 444 eyebolt uses one file for both type B and type
                                    // C.
                                    case "Eyebolt - DIN 444":
                                        imageFileName = "DIN_Eyebolt_444_Type_B_C.png";
                                        break;

                                    case "Helical Gear KS B 1415":
                                    case "Spur Gear KS B 1414":
                                        imageFileName = "___Helical-Gear_Hub-Style_Type-B.png";
                                        break;

                                    case "Spring Lock Washer IS 3063":
                                        imageFileName = "IS_Spring_Lock_Washer_IS_3063_Type_B.png";
                                        break;
                                    case "Clevis Pin IS 6862":
                                        imageFileName = "is_pins_clevis_type-b.png";
                                        break;
                                    case "Clevis Pin with Head IS 6863":
                                        imageFileName = "is_pins_clevis-with-head_type-b.png";
                                        break;
                                }
                                break;

                            // Type C covers the GB key titles, the eyebolt and the KS gears. The
                            // feather key title has no type C picture.
                            case "C":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Plain parallel keys GB1096-79":
                                    case "Thin keys GB1566-2003":
                                    case "Thin flat keys GB1567-79":
                                    case "Taper keys for general use GB1564-79":
                                        imageFileName = "GB_PinsKeys_Taper-Keys_Taper-key_Type_Type-C.png";
                                        break;
                                    case "Eyebolt - DIN 444":
                                        imageFileName = "DIN_Eyebolt_444_Type_B_C.png";
                                        break;

                                    case "Helical Gear KS B 1415":
                                    case "Spur Gear KS B 1414":
                                        imageFileName = "___Helical-Gear_Hub-Style_Type-C.png";
                                        break;
                                }
                                break;

                            // These rivet labels are full texts with a spaced hyphen, so they
                            // never collide with the bare letter A or B.
                            case "A - Countersunk":
                                imageFileName= "DIN_Pins_Rivets_Rivet---(Pin)_Type_A-Csk.png";
                                break;
                            case "A - Flat":
                                imageFileName= "DIN_Pins_Rivets_Rivet---(Pin)_Type_A-Flat.png";
                                break;
                            case "B - Flat":
                                imageFileName= "DIN_Pins_Rivets_Rivet---(Pin)_Type_B-Flat.png";
                                break;

                            // "Flat Bottom" and "Full Radius" reuse the same key pictures that the
                            // form group gives to "Whitney" and "Normal".
                            case "Flat Bottom":
                                imageFileName = "Key_Type_Flat.png";
                                break;

                            case "Full Radius":
                                imageFileName = "Key_Type_Round.png";
                                break;
                            case "Normal Style":
                                imageFileName= "GB_Nuts_Hexagon-Nuts_HexNuts_Type_Normal.png";
                                break;
                            case "Washer Style":
                                imageFileName= "GB_Nuts_Hexagon-Nuts_HexNuts_Type_Washer.png";
                                break;
                            // "Type A" with the word Type is a different key from the bare letter
                            // A. The three taper pin titles, one of which has two spaces, get an
                            // empty name. Every other title, known or not, gets the DIN washer
                            // type A drawing.
                            case "Type A":

                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Taper Pin ISO - 2339":
                                    case "Taper Pin - BS EN  22339":
                                    case "Taper Pin - ISO 2339":
                                        imageFileName = "";  // null image to represent limited graphic available for ISO
                                        break;
                                    default:
                                        
                                         imageFileName = "DIN_Washers___Type_A.png";
                                        break;
                                }
                                break;
                            // Type B mirrors type A: the taper pin titles get no picture, and
                            // every other title gets the DIN washer type B drawing.
                            case "Type B":
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Taper Pin ISO - 2339":
                                    case "Taper Pin - BS EN  22339":
                                    case "Taper Pin - ISO 2339":
                                        imageFileName = "";  // null image to represent limited graphic available for ISO
                                        break;
                                    default:
                                        imageFileName = "DIN_Washers___Type_B.png";
                                        break;
                                }
                                break;
                            // Type C in this spelled-out form has no picture for any part.
                            case "Type C":
                                imageFileName= "";
                                break;
                            case "Type Drum":
                                imageFileName= "GB_Seals_Seals_Rubber-seals_Type_Type-Drum.png";
                                break;
                            case "Type Hill":
                                imageFileName= "GB_Seals_Seals_Rubber-seals_Type_Type-Hill.png";
                                break;

                            case "Low":
                                imageFileName = "KS_Wing_Type_Low.png";
                                break;

                            case "High":
                                imageFileName = "KS_Wing_Type_High.png";
                                break;

                            // J splits by title, and only the two DIN toothed lock washer titles
                            // have drawings. The title must include the " - DIN 6797" suffix.
                            case "J":  
                                switch (graphicDatasetItem.ToolboxFile.Title)
                                {
                                    case "Washer - Serrated Lock - DIN 6798":
                                        imageFileName = "DIN_Washers_Toothed-Lock_Serrated-Lock_Type_J.png";
                                        break;
                                    case "Washer - Toothed Lock Type A J - DIN 6797":
                                        imageFileName = "DIN_Washers_Toothed-Lock_Toothed-Lock_Type_J.png";
                                        break;
                                }
                                break;

                            // L and S map straight to the KS square tapered washer drawings.
                            case "L": 
                                imageFileName = "KS_Square_tapered_washer_KS_B_1326_type_L.png";
                                break;

                            case "S":
                                imageFileName = "KS_Square_tapered_washer_KS_B_1326_type_S.png";
                                break;

                            // The title is compared exactly against four self-aligning bearing
                            // titles. Every other title, including null, gets the deep groove
                            // drawing, so this choice always has a picture.
                            case "Cylindrical bore":
                                if (graphicDatasetItem.ToolboxFile.Title == "Self Aligning Ball Bearing 12 KS B 2025" ||
                                    graphicDatasetItem.ToolboxFile.Title == "Self Aligning Ball Bearing 13 KS B 2025" ||
                                    graphicDatasetItem.ToolboxFile.Title == "Self Aligning Ball Bearing 22 KS B 2025" ||
                                    graphicDatasetItem.ToolboxFile.Title == "Self Aligning Ball Bearing 23 KS B 2025")
                                    imageFileName = "KS_Bearings_Self_Aligning_Type_Cyl_Bore.png";
                                else
                                    imageFileName = "KS_Deep_Groove_Bearing_Type_Cylindrical_Bore.png";
                                break;

                            // The sealed, shielded and groove bore choices map to deep groove
                            // bearing drawings without any title check.
                            case "Single Sealed":
                                imageFileName = "KS_Deep_Groove_Bearing_Type_Single_Sealed.png";
                                break;

                            case "Double Sealed":
                                imageFileName = "KS_Deep_Groove_Bearing_Type_Double_Sealed.png";
                                break;

                            case "Single Shielded":
                                imageFileName = "KS_Deep_Groove_Bearing_Type_Single_Shielded.png";
                                break;

                            case "Double Shielded":
                                imageFileName = "KS_Deep_Groove_Bearing_Type_Double_Shielded.png";
                                break;

                            case "Groove bore":
                                imageFileName = "KS_Deep_Groove_Bearing_Type_Groove_Bore.png";
                                break;

                            case "Tapered bore":
                                imageFileName = "KS_Bearings_Self_Aligning_Type_Tapered_Bore.png";
                                break;


                            // "Type1" and "Type2", written without a space, share one domed cap
                            // nut drawing, and "Type3" has its own.
                            case "Type1":
                            case "Type2":
                                imageFileName = "KS_Domed_Cap_nut_KS-B-1026_Type_1_Type_2.png";
                                break;

                            case "Type3":
                                imageFileName = "KS_Domed_Cap_nut_KS-B-1026_Type_3.png";
                                break;
                            // The three cylindrical pin choices use underscores in their labels,
                            // and the text must match exactly.
                            case "Double_Flat":
                                imageFileName = "is_pins_cylindrical_double-flat.png";
                                break;

                            case "Double_Chamfered":
                                imageFileName = "is_pins_cylindrical_double-chamfer.png";
                                break;

                            case "Chamfered_Rounded":
                                imageFileName = "is_pins_cylindrical_chamfered-rounded.png";
                                break;
                        }
                        break;

                    // Type display maps the three joined labels straight to the hex socket
                    // countersunk drawings.
                    case "TYPE DISPLAY":
                        switch (graphicDatasetItem.DisplayText)
                        {
                            case "TypeC":
                                imageFileName= "ISO_BS_STS_Hex-Socket-Csk_Type-Display_TypeC.png";
                                break;
                            case "TypeF":
                                imageFileName= "ISO_BS_STS_Hex-Socket-Csk_Type-Display_TypeF.png";
                                break;

                            case "TypeR":
                                imageFileName= "ISO_BS_STS_Hex-Socket-Csk_Type-Display_TypeR.png";
                                break;
                        }
                        break;
                }

                // Only a non-empty name is loaded. An empty name, from either an unmatched case or
                // a deliberate empty branch, skips loading and ends in null.
                if (!string.IsNullOrEmpty(imageFileName))
                {
                    // The name is appended to the application's pack URI root, so the picture is
                    // read from the images folder in the application's resources.
                    imageFileName = "pack://application:,,,/images/" + imageFileName;
                    // A new BitmapImage is created on every call. This class caches nothing, so
                    // each binding update loads the picture again.
                    return new BitmapImage(new Uri(imageFileName));
                }
            }
            // Reached for values that are not items and for items whose lookup left the name
            // empty.
            return null;
        }

        /// <summary>
        /// Supports one-way conversion only. A two-way or one-way-to-source binding that writes
        /// back through this converter gets NotSupportedException.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

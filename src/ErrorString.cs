/*
 * Converts sldtoolboxdata error codes into text the user can read. GetResourceStringEnum maps a
 * fixed set of codes to resource-string identifiers. Lookup falls back to the enum member's own
 * name as text.
 */
using System;

namespace ToolboxConfiguration
{
    class ErrorString
    {
        /// <summary>
        /// Maps nine custom-property and configuration error codes to their ResourceStrings entry
        /// and returns true. For any other code it returns false and does not touch
        /// eResourceString.
        /// </summary>
        public static Boolean GetResourceStringEnum(sldtoolboxdata.ErrorEnums eCode, ref ResourceStrings eResourceString)
        {
            switch (eCode)
            {
                case sldtoolboxdata.ErrorEnums.errBlankCustomPropertyValuePath:
                    eResourceString = ResourceStrings.errBlankCustomPropertyValue;
                    return true;
                case sldtoolboxdata.ErrorEnums.errDuplicateCustomPropertySuffixPath:
                    eResourceString = ResourceStrings.errDuplicateCustomPropertySuffix;
                    return true;
                case sldtoolboxdata.ErrorEnums.errDuplicateCustomPropertyValuePath:
                    eResourceString = ResourceStrings.errDuplicateCustomPropertyValue;
                    return true;
                case sldtoolboxdata.ErrorEnums.errEmptyCustomPropertyNamePath:
                    eResourceString = ResourceStrings.errEmptyCustomPropertyName;
                    return true;
                case sldtoolboxdata.ErrorEnums.errNoCustomPropertyValuesPath:
                    eResourceString = ResourceStrings.errNoCustomPropertyValues;
                    return true;
                case sldtoolboxdata.ErrorEnums.errNoMaterialCustomPropertyValuePath:
                    eResourceString = ResourceStrings.errNoMaterialCustomPropertyValue;
                    return true;
                case sldtoolboxdata.ErrorEnums.errInvalidCustomPropertyName:
                    eResourceString = ResourceStrings.errInvalidCustomPropertyName;
                    return true;
                case sldtoolboxdata.ErrorEnums.errTooManyConfigs:
                    eResourceString = ResourceStrings.errTooManyConfigs;
                    return true;
                case sldtoolboxdata.ErrorEnums.errPartHasDesignTable:
                    eResourceString = ResourceStrings.errPartHasDesignTable;
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the enum member's name as text, so errTooManyConfigs gives "errTooManyConfigs".
        /// Only errSldToolboxDataInitFail is replaced, by a fixed English sentence that is not
        /// taken from the resources.
        /// </summary>
        public static string Lookup(sldtoolboxdata.ErrorEnums eInput)
        {
            String sError = eInput.ToString();

            // Do some special handling of certain values
            if (eInput == sldtoolboxdata.ErrorEnums.errSldToolboxDataInitFail)
            {
                sError = "Could not access SwDocumentMgr";
            }
            return sError;
        }
    }
}

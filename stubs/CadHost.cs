// STAND-IN for the CAD host program's automation interfaces and constants: only the members the
// program calls, with no behaviour. Nothing here implements them: the running host is got through
// Marshal.GetActiveObject, which fails here as it does wherever none runs, and the callers take
// that path. The enum values only need to differ from each other.
namespace SolidWorks.Interop.sldworks
{
    public interface ISldWorks
    {
        object Command(int iCommand, object oArg);
        bool CommandInProgress { get; }
        IModelDoc2 OpenDoc6(string sFileName, int iDocType, int iOptions, string sConfiguration, ref int iErrors, ref int iWarnings);
        void CloseDoc(string sName);
        string GetActiveConfigurationName(string sFileName);
    }

    /// <summary>
    /// The type of the running host's object.
    /// </summary>
    public interface SldWorks : ISldWorks
    {
    }

    public interface IModelDoc2
    {
        IModelDocExtension Extension { get; }
        int GetBlockingState();
        void SetBlockingState(int iState);
        void ResetBlockingState();
        string[] GetConfigurationNames();
        IConfiguration GetActiveConfiguration();
        IConfiguration AddConfiguration3(string sName, string sComment, string sAlternateName, int iOptions);
        bool ShowConfiguration2(string sName);
        void DeleteConfiguration2(string sName);
        IDimension Parameter(string sName);
        void EditRebuild3();
        void Save2(bool bSilent);
        void SaveAsSilent(string sFileName, bool bCopy);
    }

    public interface IModelDocExtension
    {
        void UpgradeLegacyCustomProperties(bool bAll);
    }

    public interface IPartDoc
    {
        IFeature FeatureByName(string sName);
        MaterialVisualPropertiesData GetMaterialVisualProperties();
        void SetMaterialPropertyName2(string sConfiguration, string sDatabase, string sName);
    }

    public interface IConfiguration
    {
        string Name { set; }
        string Comment { set; }
        string AlternateName { set; }
        bool UseAlternateNameInBOM { set; }
        ICustomPropertyManager CustomPropertyManager { get; }
        string[] GetDisplayStates();
        void DeleteDisplayState(string sName);
    }

    public interface ICustomPropertyManager
    {
        string[] GetNames();
        void Add2(string sName, int iType, string sValue);
        string Get(string sName);
        void Set(string sName, string sValue);
        void Delete(string sName);
    }

    public interface IDimension
    {
        void SetValue2(double dValue, int iConfigurations);
    }

    public interface IFeature
    {
        void SetSuppression2(int iState, int iConfigurations, object oNames);
    }

    /// <summary>
    /// Only kept and handed back by the program.
    /// </summary>
    public interface MaterialVisualPropertiesData
    {
    }
}

namespace SolidWorks.Interop.swconst
{
    public enum swBlockingStates_e
    {
        swNoBlock,
        swModifyBlock,
    }

    public enum swCustomInfoType_e
    {
        swCustomInfoText,
    }

    public enum swDocumentTypes_e
    {
        swDocPART,
    }

    public enum swFeatureSuppressionAction_e
    {
        swSuppressFeature,
        swUnSuppressFeature,
    }

    public enum swInConfigurationOpts_e
    {
        swThisConfiguration,
    }

    public enum swOpenDocOptions_e
    {
        swOpenDocOptions_Silent,
    }
}

// TEMPORARY SKELETON: declarations implied by the call sites, to be replaced by the real types.
// Each type is removed from here when its real implementation is written.
using System;
using System.Collections.Generic;
using Xceed.FileSystem;

namespace sldtoolboxconfigureaddin
{
    public class tbcAddin
    {
        public tbcAddin(int p0, Guid p1, string p2, string p3, bool p4) { }
        public bool Connect(tbcToolboxConfiguratorAppProxy p0) { throw new System.NotImplementedException(); }
        public void Disconnect() { throw new System.NotImplementedException(); }
        public bool Load() { throw new System.NotImplementedException(); }
        public void Unload() { throw new System.NotImplementedException(); }
    }

    public class tbcSwBrowserDllApplicationHolder : IDisposable
    {
        public void Dispose() { throw new System.NotImplementedException(); }
        public static tbcSwBrowserDllApplicationHolder GetInstance() { throw new System.NotImplementedException(); }
    }

    public class tbcSwBrowserDllPdmDriver : IDisposable
    {
        public void Dispose() { throw new System.NotImplementedException(); }
        public static tbcSwBrowserDllPdmDriver GetInstance() { throw new System.NotImplementedException(); }
    }

    public class tbcToolboxConfiguratorAppProxy
    {
        public tbcToolboxConfiguratorAppProxy() { }
        public void Attach(IToolboxConfigureAppCallback p0, tbcSwBrowserDllApplicationHolder p1) { throw new System.NotImplementedException(); }
        public void Detach() { throw new System.NotImplementedException(); }
    }

    public interface IToolboxConfigureAppCallback
    {
    }

}

namespace SolidWorks.Interop.sldworks
{
    public interface IConfiguration
    {
        string AlternateName { get; set; }
        string Comment { get; set; }
        ICustomPropertyManager CustomPropertyManager { get; }
        void DeleteDisplayState(string p0);
        string[] GetDisplayStates();
        string Name { get; set; }
        bool UseAlternateNameInBOM { get; set; }
    }

    public interface ICustomPropertyManager
    {
        void Add2(string p0, int p1, string p2);
        void Delete(string p0);
        string Get(string p0);
        string[] GetNames();
        void Set(string p0, string p1);
    }

    public interface IDimension
    {
        void SetValue2(double p0, int p1);
    }

    public interface IFeature
    {
        void SetSuppression2(int p0, int p1, object p2);
    }

    public interface IModelDoc2
    {
        IConfiguration AddConfiguration3(string p0, string p1, string p2, int p3);
        void DeleteConfiguration2(string p0);
        void EditRebuild3();
        IModelDocExtension Extension { get; }
        IConfiguration GetActiveConfiguration();
        int GetBlockingState();
        string[] GetConfigurationNames();
        IDimension Parameter(string p0);
        void ResetBlockingState();
        void Save2(bool p0);
        void SaveAsSilent(string p0, bool p1);
        void SetBlockingState(int p0);
        bool ShowConfiguration2(string p0);
    }

    public interface IModelDocExtension
    {
        void UpgradeLegacyCustomProperties(bool p0);
    }

    public interface IPartDoc
    {
        IFeature FeatureByName(string p0);
        MaterialVisualPropertiesData GetMaterialVisualProperties();
        void SetMaterialPropertyName2(string p0, string p1, string p2);
    }

    public interface ISldWorks
    {
        void CloseDoc(string p0);
        object Command(int CommandID, object Arg);
        bool CommandInProgress { get; }
        string GetActiveConfigurationName(string p0);
        IModelDoc2 OpenDoc6(string p0, int p1, int p2, string p3, ref int p4, ref int p5);
    }

    public interface MaterialVisualPropertiesData
    {
    }

    public interface SldWorks : ISldWorks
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

namespace Microsoft.Office.Interop.Excel
{
    public class ApplicationClass : Application
    {
        public ApplicationClass() { }
        public bool DisplayAlerts { get; set; }
        public void Quit() { }
        public bool Visible { get; set; }
        public Workbooks Workbooks { get; }
        public Sheets Worksheets { get; }
    }

    public interface _Application
    {
        bool DisplayAlerts { get; set; }
        void Quit();
        bool Visible { get; set; }
        Workbooks Workbooks { get; }
        Sheets Worksheets { get; }
    }

    public interface _Workbook
    {
        void Close(bool p0, string p1, object p2);
        void Save();
        Sheets Sheets { get; }
        Sheets Worksheets { get; }
    }

    public interface _Worksheet
    {
        void Activate();
        Range Cells { get; }
        void Delete();
        Range get_Range(object Cell1, object Cell2);
        string Name { get; set; }
        void SaveAs(string p0, object p1, object p2, object p3, object p4, object p5, object p6, object p7, object p8, object p9);
        Range UsedRange { get; }
    }

    [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.Guid("000208D5-0000-0000-C000-000000000046"), System.Runtime.InteropServices.CoClass(typeof(ApplicationClass))]
    public interface Application : _Application
    {
    }

    public interface Font
    {
        bool Bold { get; set; }
    }

    public interface Range
    {
        void AutoFit();
        Range EntireColumn { get; }
        Range Find(string p0, object p1, XlFindLookIn p2, XlLookAt p3, XlSearchOrder p4, XlSearchDirection p5, bool p6, object p7, object p8);
        Font Font { get; }
        string NumberFormat { get; set; }
        int Row { get; }
        void set_Value(object p0, object p1);
        object this[int p0, int p1] { get; set; }
        object Value2 { get; set; }
    }

    public interface Sheets_ItemIndexedProperty
    {
        object this[object Index] { get; }
    }

    public interface Sheets
    {
        object Add(object Before, object After, object Count, object Type);
        int Count { get; }
        object get_Item(object Index);
        Sheets_ItemIndexedProperty Item { get; }
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        object this[object Index] { get; }
    }

    public interface Workbook : _Workbook
    {
    }

    public interface Workbooks
    {
        Workbook _Open(string p0, object p1, object p2, object p3, object p4, object p5, object p6, object p7, object p8, object p9, object p10, object p11, object p12);
        Workbook _Open(string p0, object p1, object p2, object p3, object p4, object p5, object p6, object p7, object p8, object p9, object p10, object p11, object p12, object p13);
        Workbook Add(object p0);
        void Close();
        Workbook Open(string p0, object p1, object p2, object p3, object p4, object p5, object p6, object p7, object p8, object p9, object p10, object p11, object p12);
        Workbook Open(string p0, object p1, object p2, object p3, object p4, object p5, object p6, object p7, object p8, object p9, object p10, object p11, object p12, object p13, object p14);
    }

    public interface Worksheet : _Worksheet
    {
    }

    public enum XlFindLookIn
    {
        xlValues,
    }

    public enum XlLookAt
    {
        xlWhole,
    }

    public enum XlSearchDirection
    {
        xlNext,
    }

    public enum XlSearchOrder
    {
        xlByRows,
    }

}

namespace Xceed.Zip
{
    public static class Licenser
    {
        public static string LicenseKey { get; set; }
    }

    public class ZipArchive : AbstractFolder
    {
        public ZipArchive(DiskFile p0) { }
        public AbstractFolder GetFolder(string p0) { throw new System.NotImplementedException(); }
    }

}

namespace Xceed.FileSystem
{
    public class AbstractFolder
    {
    }

    public class DiskFile
    {
        public DiskFile(string p0) { }
        public void CopyTo(AbstractFolder p0, bool p1) { throw new System.NotImplementedException(); }
        public void Delete() { throw new System.NotImplementedException(); }
        public bool Exists { get; }
    }

}

namespace EdmLib
{
    public class EdmVault5Class
    {
        public EdmVault5Class() { }
    }

    public interface IEdmFolder5
    {
    }

    public interface IEdmVault7
    {
    }

}

namespace SWLicensing
{
    public class SWLicensing
    {
        public SWLicensing(string p0) { }
        public void CheckIn(int p0, out int p1) { throw new System.NotImplementedException(); }
        public bool CheckOut(int p0, string p1, out int p2, out string p3, out int p4, bool p5) { throw new System.NotImplementedException(); }
        public string GetVersion() { throw new System.NotImplementedException(); }
        public bool Initialize(int p0, out int p1) { throw new System.NotImplementedException(); }
        public bool Is3DX() { throw new System.NotImplementedException(); }
        public bool OnlineHeartBeat(ref string p0, out SWLicensing.HeartBeatMessage_e p1) { throw new System.NotImplementedException(); }
        public void OnlineHeartBeatErrorShown() { throw new System.NotImplementedException(); }
        public void OnlineHeartBeatWarningShown() { throw new System.NotImplementedException(); }
        public void Terminate(out int p0) { throw new System.NotImplementedException(); }
        public enum HeartBeatMessage_e
        {
            HeartBeatMessage_None,
            HeartBeatMessage_Warning,
            HeartBeatMessage_Error,
        }
        public enum License_e
        {
            ENTERPRISE,
        }
        public enum Licensing_e
        {
            SW,
        }
    }

}

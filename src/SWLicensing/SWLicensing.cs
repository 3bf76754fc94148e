using System;
using Interop = SolidWorks.Interop.sldworks;

namespace SWLicensing
{
    using System;
    using System.Security.Cryptography.X509Certificates;

    /// <summary>
    ///     Enum holding Alloc method codes
    /// </summary>
    enum AllocMethod
    {
        /// <summary>
        /// These enums are internal and only usable inside this assembly.
        /// </summary>
        HGlobal     = 0,
        CoTaskMem   = 1
    }

    /// <summary>
    ///     Contains revocation check types.
    /// </summary>
    enum RevocationCheckFlags : int {      
        /// <summary>
        /// WholeChain sets only bit 0. None means no bits are set.
        /// </summary>
        None            = 0x00000000,      
        WholeChain      = 0x00000001,     
    }

    /// <summary>
    ///     Contains state action types.
    /// </summary>
    enum StateAction {
        /// <summary>
        /// Sequential codes rather than bits, so exactly one value applies at a time.
        /// </summary>
        Ignore          = 0x00000000,
        Verify          = 0x00000001,
        Close           = 0x00000002,
        AutoCache       = 0x00000003,
        AutoCacheFlush  = 0x00000004
    }

    /// <summary>
    /// Constant reflecting switches to Win32 native call parameter control
    /// </summary>
    enum TrustProviderFlags : int {
        /// <summary>
        /// Bit flags that can be combined. For example, RevocationCheckChain | Safer = 0x140.
        /// </summary>
        UseIE4Trust                     = 0x00000001,
        NoIE4Chain                      = 0x00000002,
        NoPolicyUsage                   = 0x00000004,
        RevocationCheckNone             = 0x00000010,
        RevocationCheckEndCert          = 0x00000020,
        RevocationCheckChain            = 0x00000040,
        RecovationCheckChainExcludeRoot = 0x00000080,
        Safer                           = 0x00000100,
        HashOnly                        = 0x00000200,
        UseDefaultOSVerCheck            = 0x00000400,
        LifetimeSigning                 = 0x00000800,
    }

    /// <summary>
    /// Constant UI context types
    /// </summary>
    enum UIContext {
        /// <summary>
        /// Only two contexts are defined, with 0 as the default.
        /// </summary>
        Execute = 0,
        Install = 1
    }

    /// <summary>
    /// Constant UI choice levels
    /// </summary>
    enum UiChoice : int {      
        /// <summary>
        /// Numbering starts at 1, so default(UiChoice) is 0 and matches no named member.
        /// </summary>
        All         = 1,
        NoUI        = 2,
        NoBad       = 3,      
        NoGood      = 4,     
    }

    /// <summary>
    /// Constant Types of Union input parameters
    /// </summary>
    enum UnionChoice : int {
        /// <summary>
        /// Also starts at 1, so an uninitialised UnionChoice matches no named member.
        /// </summary>
        File    = 1,     
        Catalog = 2,      
        Blob    = 3,      
        Signer  = 4,      
        Cert    = 5,
    }
}

// Namespaces that files of this program import but take nothing from. Declaring them lets those
// using directives resolve.
namespace ESDatabase { }
namespace SqlTable { }
namespace tbTask { }
namespace PDMWorksEnterpriseToolbox { }
namespace sw_toolbox_base.Reg { }
namespace sldtoolboxdata.DatabaseInterface { }
namespace Xceed.Compression { }
namespace Xceed.Compression.Formats { }

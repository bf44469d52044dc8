// Namespaces the driver's files import and take nothing from; declared here so the imports resolve.
namespace Mivotor.Diagnostics { }
namespace Mivotor.Chromeleon.CIP { }
namespace Mivotor.Chromeleon.Log { }
namespace Mivotor.Chromeleon.Diagnostics { }
namespace Mivotor.Chromeleon.BrimerelSpectraSys.ConstVal { }
namespace Mivotor.Chromeleon.DCP.SystemException { }
namespace Mivotor.Chromeleon.USBTCPComm { }
namespace Mivotor.Chromeleon.UsbTcpComm { }
namespace Mivotor.Chromeleon.IntegralSP.Parameters { }
namespace Mivotor.Chromeleon.IntegralSP.Controllers { }
namespace Mivotor.WellnessHub.Shared { }
namespace Mivotor.CmApp.Controllers.BaseController { }
namespace Mivotor.CM.Common { }

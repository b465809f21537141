// Namespaces that only using lines of the settings program name; they hold no types.
namespace BriteZa.Hid { }
namespace BriteZa.SpwUtil { }
namespace BriteZa.britezaNmCore { }
namespace BriteZa.ssBase { }
namespace BriteZa.ssConfigXml { }
namespace BriteZa.ssDeviceHelper { }
namespace BriteZa.ssUserAttention { }
namespace BriteZa.ssUtilities { }
namespace BriteZa.ssWidgetSupport { }
namespace BriteZa.SmartUi.Explorer { }
namespace BriteZa.SmartUi.Resources { }
namespace WcfService { }

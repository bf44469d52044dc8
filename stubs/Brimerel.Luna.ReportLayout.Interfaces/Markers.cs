// Stand-in for the report designer's base interfaces (Brimerel.Luna.ReportLayout.Interfaces): the marker
// interfaces that the Chromeleon report layout contracts extend. The designer itself is not rebuilt.
namespace Brimerel.Luna.ReportLayout.Interfaces.Model
{
    public partial interface IBinarySerializable { }

    public partial interface IReportDefinitionExtension { }

    public partial interface ICellRange { }
}

namespace Brimerel.Luna.ReportLayout.Interfaces.Model.SheetObjects
{
    public partial interface ITableColumnDefinitionExtension { }
}

namespace Brimerel.Luna.ReportLayout.Interfaces.Model.BatchReportSettings
{
    public partial interface IReportSheetSettingsExtension { }
}

namespace Brimerel.Luna.ReportLayout.Interfaces.Model.BatchReportSettings.AutoRepeatArea
{
    public partial interface IAutoRepeatAreaExtension { }
}

namespace Brimerel.Luna.ReportLayout.Interfaces.Extensions
{
    public partial interface IReportTable { }

    public partial interface IReportTableInteractor { }

    public partial interface IReportVariable { }

    public partial interface IReportVariableInteractor { }
}

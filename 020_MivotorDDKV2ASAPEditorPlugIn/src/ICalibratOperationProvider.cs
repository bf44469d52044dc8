using System;

namespace Mivotor.DDK.V2.ASAP.EditorPlugIn
{
    /// <summary>
    /// Tells whether the pH/conductivity page is set to a calibration instead of a measurement.
    /// </summary>
    public interface ICalibratOperationProvider
    {
        bool IsCalibrateOperation { get; }

        event EventHandler<EventArgs> OperationCalibrateChanged;
    }
}

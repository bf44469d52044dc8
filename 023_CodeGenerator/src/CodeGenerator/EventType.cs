namespace CodeGenerator
{
    /// <summary>
    /// The events of the run-control machine: requests from the driver and the status changes
    /// reported by the VI.
    /// </summary>
    public enum EventType
    {
        ChangeOperatingMode,
        DriverErrorOccurred,
        OnVIDirectControl,
        OnVIDownloading,
        OnVIError,
        OnVIInitializing,
        OnVILampWarmup,
        OnVINotConnected,
        OnVINotReady,
        OnVIOff,
        OnVIPostRun,
        OnVIPreparingForRun,
        OnVIReadyToDownload,
        OnVIReadyToRun,
        OnVIRunning,
        OnVIServerFailed,
        OnVIStandby,
        OnVIWaitingContactClosure,
        PrepareRunRequested,
        RefreshRequested,
        SetConfiguration,
        StartRunRequested,
        StopAcquisitionRequested,
    }
}

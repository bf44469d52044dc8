namespace Mivotor.DDK.V2.MelraRex.EditorPlugIn
{
    #region Using Directives

    using System;

    #endregion

    /// <summary>
    /// Represents the auxiliary device type of MelraRex systems
    /// </summary>
    [Serializable]
    public enum MelraRexAuxType
    {
        /// <summary>
        /// the device does not exist
        /// </summary>
        None = 0,

        /// <summary>
        /// aux 1 device
        /// </summary>
        Aux1 = 1,

        /// <summary>
        /// valve oven
        /// </summary>
        ValveOven = 2,

        /// <summary>
        /// MS Transfer
        /// </summary>
        MsTransfer = 3,

        /// <summary>
        /// aux 2 device
        /// </summary>
        Aux2 = 4,

        /// <summary>
        /// Jet Separator
        /// </summary>
        JetSeparator = 5,

        /// <summary>
        /// Open Split
        /// </summary>
        OpenSplit = 6
    }

    /// <summary>
    /// Indicates a particular type of MelraRex detector
    /// </summary>
    [Serializable]
    public enum MelraRexDetectorType
    {
        #region internal

        /// <summary>
        /// default value, there is nothing
        /// </summary>
        None = 0,

        /// <summary>
        /// a flame ionization detector
        /// </summary>
        FID = 1,

        /// <summary>
        /// An electron capture detector
        /// </summary>
        ECD = 2,

        /// <summary>
        /// a thermal conductivity detector
        /// </summary>
        TCD = 3,

        /// <summary>
        /// a nitrogen phosphorus detector
        /// </summary>
        NPD = 4,

        /// <summary>
        /// a flame photometric detector
        /// </summary>
        FPD = 5,

        /// <summary>
        /// a photo ionization detector
        /// </summary>
        PID = 6,

        /// <summary>
        /// a mass spectrometer(not supported to 5890 Series)
        /// </summary>
        OUT = 7,

        /// <summary>
        /// an electrolytic conductivity detector
        /// </summary>
        HALL = 9,

        /// <summary>
        /// a pulsed discharge detector(not supported to 5890 Series)
        /// </summary>
        PDD = 10,

        /// <summary>
        /// a dual channel FID
        /// </summary>
        FIDAR = 13,

        /// <summary>
        /// a dual flame photometric detector
        /// </summary>	
        FPDDUAL = 69,

        #endregion

        #region external

        /// <summary>
        /// a FID(or subtype) signal to be plotted as an external chromatogram.
        /// In 5890 Series,this value is not supported.
        /// </summary>
        FIDEXT = 129,

        /// <summary>
        /// ECD(or subtype)
        /// </summary>
        ECDEXT = 130,

        /// <summary>
        /// TCD	(or subtype)
        /// </summary>
        TCDEXT = 131,

        /// <summary>
        /// NPD	(or subtype)
        /// </summary>
        NPDEXT = 132,

        /// <summary>
        /// FPD	(or subtype)
        /// </summary>		
        FPDEXT = 133,

        /// <summary>
        /// PID	(or subtype)
        /// </summary>
        PIDEXT = 134,

        /// <summary>
        /// a generic signal to be plotted as an external chromatogram.
        /// In 5890 Series,this value is not supported.
        /// </summary>
        GENERICEXT = 136,

        /// <summary>
        /// Hall
        /// </summary>	
        HALLEXT = 137,

        /// <summary>
        /// a pulsed discharge detector(or subtype) signal to be plotted as an external chromatogram
        /// </summary>
        PDDEXT = 138,

        #endregion

        /// <summary>
        /// undefined value
        /// </summary>
        Unknown = 139
    }

    /// <summary>
    /// Indicates the inlet type used
    /// </summary>
    [Serializable]
    public enum MelraRexInletType
    {
        /// <summary>
        /// not defined
        /// </summary>
        None = 0,

        /// <summary>
        /// split/splitless
        /// </summary>
        SSL = 1,

        /// <summary>
        /// Pressure kick down
        /// </summary>
        PKD = 2,

        /// <summary>
        /// Programmable temperature vaporizer
        /// </summary>
        PTV = 3,

        /// <summary>
        /// On column inlet
        /// </summary>
        OCI = 4,

        /// <summary>
        /// High Temperature on column inlet
        /// </summary>
        HTOCI = 5,

        /// <summary>
        /// Large Volume on column inlet
        /// </summary>
        LVOCI = 6,

        /// <summary>
        /// Large Volume programmable temperature vaporizer
        /// </summary>
        LVPTV = 7,

        /// <summary>
        /// Inlet type could not be determined
        /// </summary>
        Unknown = 8,

        /// <summary>
        /// Pulse Pressure kick down
        /// </summary>
        PPKD = 9
    };
}

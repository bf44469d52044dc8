/*
 * Exposes an enclosure temperature calibration as six numeric values and six date strings, grouped
 * as slope and offset, each with a Cur, Prev and Fac entry. Every property is a thin wrapper over
 * a backing property object: a setter forwards to Update, and a getter reads Value. Numeric
 * getters turn an unset nullable value into 0, so a caller cannot tell a stored 0 from no value.
 * Date getters hand back the stored string unchanged, null included. Beyond these backing objects,
 * the class only hands out the device and driver it refers to.
 */
using System.Collections.Generic;

using Mivotor.Chromeleon.Symbols;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.IntegralSP.Properties;

namespace Mivotor.Chromeleon.IntegralSP
{
    internal partial class IntegralSPDevice
    {
        #region Enclosure Temp Calibration class
        internal partial class EnclosureTemperatureCalibration
        {
            /// <summary>
            /// Returns m_Device with no check, so it is null if that field was never assigned.
            /// </summary>
            internal IDevice Device
            {
                get
                {
                    return m_Device;
                }
            }

            internal Driver Driver
            {
                get
                {
                    return m_Driver;
                }
            }

            /// <summary>
            /// Reads the slope value from its backing property. When the value is unset the getter
            /// returns 0 rather than throwing, so an empty property and a stored 0.0 both read as
            /// 0.0.
            /// </summary>
            internal double EnclosureSlopeCurValue
            {
                get
                {
                    if (this.m_SlopeCurValue.Value.HasValue == true)
                    {
                        return this.m_SlopeCurValue.Value.GetValueOrDefault();
                    }
                    return 0;
                }
                set
                {
                    // The value goes straight to Update with no check in this class.
                    this.m_SlopeCurValue.Update(value);
                }
            }

            /// <summary>
            /// The date is kept as text with no parsing or format check here, so whatever string
            /// was set is returned as it stands.
            /// </summary>
            internal string EnclosureSlopeCurDate
            {
                get
                {
                    return this.m_SlopeCurDate.Value;
                }
                set
                {
                    this.m_SlopeCurDate.Update(value);
                }
            }

            /// <summary>
            /// Same unset-to-0 rule as the current slope, applied to the Prev entry.
            /// </summary>
            internal double EnclosureSlopePrevValue
            {
                get
                {
                    if (this.m_SlopePrevValue.Value.HasValue == true)
                    {
                        return this.m_SlopePrevValue.Value.GetValueOrDefault();
                    }
                    return 0;
                }
                set
                {
                    this.m_SlopePrevValue.Update(value);
                }
            }

            internal string EnclosureSlopePrevDate
            {
                get
                {
                    return this.m_SlopePrevDate.Value;
                }
                set
                {
                    this.m_SlopePrevDate.Update(value);
                }
            }

            /// <summary>
            /// Same unset-to-0 rule, applied to the Fac entry.
            /// </summary>
            internal double EnclosureSlopeFacValue
            {
                get
                {
                    if (this.m_SlopeFacValue.Value.HasValue == true)
                    {
                        return this.m_SlopeFacValue.Value.GetValueOrDefault();
                    }
                    return 0;
                }
                set
                {
                    this.m_SlopeFacValue.Update(value);
                }
            }

            internal string EnclosureSlopeFacDate
            {
                get
                {
                    return this.m_SlopeFacDate.Value;
                }
                set
                {
                    this.m_SlopeFacDate.Update(value);
                }
            }


            /// <summary>
            /// The offset getters follow the slope pattern: HasValue guards the read, and 0 is
            /// returned when no value is set.
            /// </summary>
            internal double EnclosureOffsetCurValue
            {
                get
                {
                    if (this.m_OffsetCurValue.Value.HasValue == true)
                    {
                        return this.m_OffsetCurValue.Value.GetValueOrDefault();
                    }
                    return 0;
                }
                set
                {
                    this.m_OffsetCurValue.Update(value);
                }
            }

            internal string EnclosureOffsetCurDate
            {
                get
                {
                    return this.m_OffsetCurDate.Value;
                }
                set
                {
                    this.m_OffsetCurDate.Update(value);
                }
            }

            internal double EnclosureOffsetPrevValue
            {
                get
                {
                    if (this.m_OffsetPrevValue.Value.HasValue == true)
                    {
                        return this.m_OffsetPrevValue.Value.GetValueOrDefault();
                    }
                    return 0;
                }
                set
                {
                    this.m_OffsetPrevValue.Update(value);
                }
            }

            /// <summary>
            /// Like the slope dates, offset dates pass through Update and Value with no conversion.
            /// </summary>
            internal string EnclosureOffsetPrevDate
            {
                get
                {
                    return this.m_OffsetPrevDate.Value;
                }
                set
                {
                    this.m_OffsetPrevDate.Update(value);
                }
            }

            internal double EnclosureOffsetFacValue
            {
                get
                {
                    if (this.m_OffsetFacValue.Value.HasValue == true)
                    {
                        return this.m_OffsetFacValue.Value.GetValueOrDefault();
                    }
                    return 0;
                }
                set
                {
                    this.m_OffsetFacValue.Update(value);
                }
            }

            internal string EnclosureOffsetFacDate
            {
                get
                {
                    return this.m_OffsetFacDate.Value;
                }
                set
                {
                    this.m_OffsetFacDate.Update(value);
                }
            }
        }
        #endregion
    }
}

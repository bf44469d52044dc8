/*
 * Defines the ELSD command codes and the detector model, gain, operation mode and filter choices.
 * It also provides helpers that turn an enum's members into their description strings and list the
 * pressure unit names on offer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CmHelpers;
using Brimerel.bey.Common.Enums;

namespace LorraTix.ELSD.Master.Common
{
    /// <summary>
    /// Codes count up from 0x01, so SetScSetPoint is 1 and Autozero is 9; no member is 10;
    /// SetOperationMode restarts at 11 through SetBaselineTracking at 17, then ControlBeeper is 22
    /// and LaserPotPosition 26.
    /// </summary>
    public enum Commands
    {
        SetScSetPoint = 0x01,
        SetDtSetPoint,
        SetOcSetPoint,
        SetEtSetPoint,
        SetFilterWeight,
        SetScale,
        SetGain,
        SetCalibration,
        Autozero,
        SetOperationMode = 0x0B,
        ControlGasValve,
        SetControlModel,
        SetAuxRead,
        ControlLaser,
        SetElsdOutput,
        SetBaselineTracking,
        ControlBeeper = 0x16,
        LaserPotPosition = 26,
    }

    public enum DetectorType
    {
        [Description("1300/1400")]
		OneThousandThreeUndred,
        [Description("2300")]
        TwoThousandThreeUndred,
    }

    public enum Gain
    {
        Low,
        Normal,
    }

    public enum OperationMode
    {
        StandBy,
        Run,
    }
    public enum FilterType
    {
        RcFiltering,
        BaseLineFiltering
    }

    public static class LorraTixDeviceEnums
    {
        /// <summary>
        /// Accepts only a type whose direct base is System.Enum, which every enum type has; any
        /// other type throws ArgumentException.
        /// </summary>
        private static void CheckIfEnum(Type enumType)
        {
            if (enumType.BaseType != typeof(Enum))
            {
                throw new ArgumentException("TEnum must be of type System.Enum");
            }
        }

        /// <summary>
        /// Returns one description per member, in the order Enum.GetValues yields them.
        /// </summary>
        public static string[] EnumToStringArray<T>()
        {
            var type = typeof(T);

            CheckIfEnum(type);

            var array = Enum.GetValues(type);

            var retVal = new List<string>(array.Length);

            // Unboxing to int needs an int-backed enum; the number is parsed back to T, so
            // DetectorType value 1 becomes TwoThousandThreeUndred before its Description is read.
            foreach (int info in array)
            {
                retVal.Add(Enums.GetEnumDescription((T)Enum.Parse(type, info.ToString())));
            }

            return retVal.ToArray();
        }

        public static string[] SupportedPressureUnits
        {
            get
            {
                // Builds a new array on each get, in the order psi, Mpa, bar.
                var units = new[] { UnitConversion.PhysUnitEnum.psi, UnitConversion.PhysUnitEnum.Mpa, UnitConversion.PhysUnitEnum.bar };
                var retVal = new string[units.Length];

                for (int i = 0; i < units.Length; i++)
                {
                    retVal[i] = UnitConversionEx.PhysUnitName(units[i]);
                }

                return retVal;
            }
        }
    }
}

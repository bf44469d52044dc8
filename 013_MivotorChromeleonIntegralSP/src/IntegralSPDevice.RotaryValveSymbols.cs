/*
 * Builds the control symbols for up to three rotary valves. Each enabled valve gets a struct on
 * m_CmDevice holding Mode, ValveType, SetPosition and ActualPosition properties. Three integer
 * types are created once and shared: positions 1 to 8, valve styles 0 to 4, and control modes 1 to
 * 2. Each valve also gets its own position type, filled by AddRotaryValveSymbol from that valve's
 * style; styles 0, 1 and 3 use it for both position properties, and every other style uses the
 * shared 1 to 8 type. Changes to Mode and SetPosition go through OnPreflightSetPropertyRotary and
 * OnSetPropertyRotary.
 */
using System;

using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.Symbols;
using Mivotor.Chromeleon.IntegralSP.Properties;

namespace Mivotor.Chromeleon.IntegralSP
{
	internal partial class IntegralSPDevice
	{
		/// <summary>
		/// Reads the RotaryValveNEnabled flags and the m_RotaryValveNStyle fields, so these must
		/// hold their final values before this runs; m_DDK and m_CmDevice must also be ready. A
		/// valve whose flag is false gets no struct, and its symbol fields are left unassigned
		/// here.
		/// </summary>
		private void CreateRotaryValveSymbols()
		{
			// Shared position type with range 1 to 8, where each value is named by its own digit.
			// It is used by any valve whose style is not 0, 1 or 3, for example style 2 or 4.
			ITypeInt standardValveType = m_DDK.CreateInt(1, 8);
			standardValveType.AddNamedValue("1", 1);
			standardValveType.AddNamedValue("2", 2);
			standardValveType.AddNamedValue("3", 3);
			standardValveType.AddNamedValue("4", 4);
			standardValveType.AddNamedValue("5", 5);
			standardValveType.AddNamedValue("6", 6);
			standardValveType.AddNamedValue("7", 7);
			standardValveType.AddNamedValue("8", 8);

			// Valve style type with range 0 to 4; each named value matches one style code tested
			// in the branches below.
			ITypeInt styleValveType = m_DDK.CreateInt(0, 4);
			styleValveType.AddNamedValue("Rheodyne_10port_2position", 0);
			styleValveType.AddNamedValue("Rheodyne_6port_2position", 1);
			styleValveType.AddNamedValue("Rheodyne_multiple_8position", 2);
			styleValveType.AddNamedValue("Valco_RS232_2position", 3);
			styleValveType.AddNamedValue("Valco_RS232_multiple_position", 4);

			// Control mode type with range 1 to 2; every Mode property starts at 2.
			ITypeInt controlModeType = m_DDK.CreateInt(1, 2);
			controlModeType.AddNamedValue("LevelLogic", 1);
			controlModeType.AddNamedValue("BCD", 2);

			if (RotaryValve1Enabled)
			{
				//default=10port2position,6port2position,RS2322position,1
				//8port8position, RS2328position, 2
				ITypeInt customRotaryValveType = m_DDK.CreateInt(0, 1);
				// A new 0 to 1 type is built for each valve and passed by ref, so
				// AddRotaryValveSymbol can add names to it or replace it based on this valve's
				// style. Because it is built per valve, two valves with different styles do not
				// share value names.
				AddRotaryValveSymbol(m_RotaryValve1Style, ref customRotaryValveType);

				string desc = String.Format(Resources.HID_RotaryValve, 1);
				// The struct name "RotaryValve_1" and the valve number in the formatted
				// description are what tell the three valves apart.
				m_RotaryValve1_Struct = m_CmDevice.CreateStruct("RotaryValve_1", desc);
				m_RotaryValve1ModeProperty = m_RotaryValve1_Struct.CreateProperty("Mode", Resources.HID_RotaryValve_Mode, controlModeType);
				// Mode is the only property here with auditing turned off; the other three
				// properties log before and after values.
				m_RotaryValve1ModeProperty.AuditLevel = AuditLevel.None;
				m_RotaryValve1ModeProperty.Update(2);	// Set Mode to its default value as the symbol only can be updated after unsupported condition is cleared
				// The same two handlers are attached to Mode and SetPosition on all three valves.
				m_RotaryValve1ModeProperty.OnSetProperty += OnSetPropertyRotary;
				m_RotaryValve1ModeProperty.OnPreflightSetProperty += OnPreflightSetPropertyRotary;
				m_RotaryValve1TypeProperty = m_RotaryValve1_Struct.CreateProperty("ValveType", Resources.HID_RotaryValve_Type, styleValveType);
				m_RotaryValve1TypeProperty.AuditLevel = AuditLevel.Audit | AuditLevel.AuditBeforeAndAfter; 
				// ValveType shows the configured style; no set handlers are attached to it here.
				m_RotaryValve1TypeProperty.Update(m_RotaryValve1Style);
				// Worked example: style 1 takes this branch and uses the custom type, while style
				// 2 goes to the else branch and uses the 1 to 8 type. The same test is repeated
				// for ActualPosition, so both position properties of a valve always share one
				// type.
				if (0 == m_RotaryValve1Style || 1 == m_RotaryValve1Style || 3 == m_RotaryValve1Style)
				{
					m_RotaryValve1PositionProperty = m_RotaryValve1_Struct.CreateProperty("SetPosition", Resources.HID_SetRotaryValve, customRotaryValveType);
				}
				else
				{
					m_RotaryValve1PositionProperty = m_RotaryValve1_Struct.CreateProperty("SetPosition", Resources.HID_SetRotaryValve, standardValveType);
				}
				m_RotaryValve1PositionProperty.AuditLevel = AuditLevel.Audit | AuditLevel.AuditBeforeAndAfter; 
				m_RotaryValve1PositionProperty.Update(1);	// Set rotaryvalve default position to 1 as the symbol only can be updated after unsupported condition is cleared
				// Preflight and set handlers are attached after the default Update(1), so the
				// handlers are added only once the initial value is already in place.
				m_RotaryValve1PositionProperty.OnSetProperty += OnSetPropertyRotary;
				m_RotaryValve1PositionProperty.OnPreflightSetProperty += OnPreflightSetPropertyRotary;
				if (0 == m_RotaryValve1Style || 1 == m_RotaryValve1Style || 3 == m_RotaryValve1Style)
				{
					// ActualPosition follows the same style test as SetPosition.
					m_RotaryValve1ActualPositionProperty = m_RotaryValve1_Struct.CreateProperty("ActualPosition", Resources.HID_ActualRotaryValve, customRotaryValveType);
				}
				else
				{
					m_RotaryValve1ActualPositionProperty = m_RotaryValve1_Struct.CreateProperty("ActualPosition", Resources.HID_ActualRotaryValve, standardValveType);
				}
				m_RotaryValve1ActualPositionProperty.AuditLevel = AuditLevel.Audit | AuditLevel.AuditBeforeAndAfter; 
				// ActualPosition gets no set handlers here, unlike SetPosition. It starts at 0,
				// while SetPosition starts at 1.
				m_RotaryValve1ActualPositionProperty.Update(0);	// Set rotaryvalve default position to 0 as the symbol only can be updated after unsupported condition is cleared

				// Reading the struct itself gives ActualPosition, and writing to it sets
				// SetPosition.
				m_RotaryValve1_Struct.DefaultGetProperty = m_RotaryValve1ActualPositionProperty;
				m_RotaryValve1_Struct.DefaultSetProperty = m_RotaryValve1PositionProperty;
			}

			// Valve 2 repeats valve 1's steps with its own fields, its own style and the struct
			// name "RotaryValve_2". A change to one block has to be copied into the other two.
			if (RotaryValve2Enabled)
			{
				//default=10port2position,6port2position,RS2322position,1
				//8port8position, RS2328position, 2
				ITypeInt customRotaryValveType = m_DDK.CreateInt(0, 1);
				// Valve 2 gets its own custom type from m_RotaryValve2Style rather than reusing
				// valve 1's type.
				AddRotaryValveSymbol(m_RotaryValve2Style, ref customRotaryValveType);

				string desc = String.Format(Resources.HID_RotaryValve, 2);
				m_RotaryValve2_Struct = m_CmDevice.CreateStruct("RotaryValve_2", desc);
				m_RotaryValve2ModeProperty = m_RotaryValve2_Struct.CreateProperty("Mode", Resources.HID_RotaryValve_Mode, controlModeType);
				m_RotaryValve2ModeProperty.AuditLevel = AuditLevel.None;
				m_RotaryValve2ModeProperty.Update(2);	// Set Mode to its default value as the symbol only can be updated after unsupported condition is cleared
				m_RotaryValve2ModeProperty.OnSetProperty += OnSetPropertyRotary;
				m_RotaryValve2ModeProperty.OnPreflightSetProperty += OnPreflightSetPropertyRotary;
				m_RotaryValve2TypeProperty = m_RotaryValve2_Struct.CreateProperty("ValveType", Resources.HID_RotaryValve_Type, styleValveType);
				m_RotaryValve2TypeProperty.AuditLevel = AuditLevel.Audit | AuditLevel.AuditBeforeAndAfter;
				m_RotaryValve2TypeProperty.Update(m_RotaryValve2Style);
				// Same style test as valve 1, applied to m_RotaryValve2Style.
				if (0 == m_RotaryValve2Style || 1 == m_RotaryValve2Style || 3 == m_RotaryValve2Style)
				{
					m_RotaryValve2PositionProperty = m_RotaryValve2_Struct.CreateProperty("SetPosition", Resources.HID_SetRotaryValve, customRotaryValveType);
				}
				else
				{
					m_RotaryValve2PositionProperty = m_RotaryValve2_Struct.CreateProperty("SetPosition", Resources.HID_SetRotaryValve, standardValveType);
				}
				m_RotaryValve2PositionProperty.AuditLevel = AuditLevel.Audit | AuditLevel.AuditBeforeAndAfter;
				m_RotaryValve2PositionProperty.Update(1);	// Set rotaryvalve default position to 1 as the symbol only can be updated after unsupported condition is cleared
				m_RotaryValve2PositionProperty.OnSetProperty += OnSetPropertyRotary;
				m_RotaryValve2PositionProperty.OnPreflightSetProperty += OnPreflightSetPropertyRotary;
				if (0 == m_RotaryValve2Style || 1 == m_RotaryValve2Style || 3 == m_RotaryValve2Style)
				{
					m_RotaryValve2ActualPositionProperty = m_RotaryValve2_Struct.CreateProperty("ActualPosition", Resources.HID_ActualRotaryValve, customRotaryValveType);
				}
				else
				{
					m_RotaryValve2ActualPositionProperty = m_RotaryValve2_Struct.CreateProperty("ActualPosition", Resources.HID_ActualRotaryValve, standardValveType);
				}
				m_RotaryValve2ActualPositionProperty.AuditLevel = AuditLevel.Audit | AuditLevel.AuditBeforeAndAfter; 
				m_RotaryValve2ActualPositionProperty.Update(0);	// Set rotaryvalve default position to 0 as the symbol only can be updated after unsupported condition is cleared

				// The struct default routes reads to ActualPosition and writes to SetPosition, as
				// for valve 1.
				m_RotaryValve2_Struct.DefaultGetProperty = m_RotaryValve2ActualPositionProperty;
				m_RotaryValve2_Struct.DefaultSetProperty = m_RotaryValve2PositionProperty;
			}

			// Valve 3 follows the same sequence, with the struct name "RotaryValve_3".
			if (RotaryValve3Enabled)
			{
				//default=10port2position,6port2position,RS2322position,1
				//8port8position, RS2328position, 2
				ITypeInt customRotaryValveType = m_DDK.CreateInt(0, 1);
				// Built from m_RotaryValve3Style, so its value names can differ from those of the
				// other valves.
				AddRotaryValveSymbol(m_RotaryValve3Style, ref customRotaryValveType);
				
				string desc = String.Format(Resources.HID_RotaryValve, 3);
				m_RotaryValve3_Struct = m_CmDevice.CreateStruct("RotaryValve_3", desc);
				m_RotaryValve3ModeProperty = m_RotaryValve3_Struct.CreateProperty("Mode", Resources.HID_RotaryValve_Mode, controlModeType);
				m_RotaryValve3ModeProperty.AuditLevel = AuditLevel.None;
				m_RotaryValve3ModeProperty.Update(2);	// Set Mode to its default value as the symbol only can be updated after unsupported condition is cleared
				m_RotaryValve3ModeProperty.OnSetProperty += OnSetPropertyRotary;
				m_RotaryValve3ModeProperty.OnPreflightSetProperty += OnPreflightSetPropertyRotary;
				m_RotaryValve3TypeProperty = m_RotaryValve3_Struct.CreateProperty("ValveType", Resources.HID_RotaryValve_Type, styleValveType);
				m_RotaryValve3TypeProperty.AuditLevel = AuditLevel.Audit | AuditLevel.AuditBeforeAndAfter;
				m_RotaryValve3TypeProperty.Update(m_RotaryValve3Style);
				// Same style test as the other valves; keep it in step with the one before
				// ActualPosition.
				if (0 == m_RotaryValve3Style || 1 == m_RotaryValve3Style || 3 == m_RotaryValve3Style)
				{
					m_RotaryValve3PositionProperty = m_RotaryValve3_Struct.CreateProperty("SetPosition", Resources.HID_SetRotaryValve, customRotaryValveType);
				}
				else
				{
					m_RotaryValve3PositionProperty = m_RotaryValve3_Struct.CreateProperty("SetPosition", Resources.HID_SetRotaryValve, standardValveType);
				}
				m_RotaryValve3PositionProperty.AuditLevel = AuditLevel.Audit | AuditLevel.AuditBeforeAndAfter;
				m_RotaryValve3PositionProperty.Update(1);
				// Set rotaryvalve default position to 1 as the symbol only can be updated after unsupported condition is cleared
				m_RotaryValve3PositionProperty.OnSetProperty += OnSetPropertyRotary;
				m_RotaryValve3PositionProperty.OnPreflightSetProperty += OnPreflightSetPropertyRotary;
				// Must match the test above so SetPosition and ActualPosition for valve 3 use the
				// same type.
				if (0 == m_RotaryValve3Style || 1 == m_RotaryValve3Style || 3 == m_RotaryValve3Style)
				{
					m_RotaryValve3ActualPositionProperty = m_RotaryValve3_Struct.CreateProperty("ActualPosition", Resources.HID_ActualRotaryValve, customRotaryValveType);
				}
				else
				{
					m_RotaryValve3ActualPositionProperty = m_RotaryValve3_Struct.CreateProperty("ActualPosition", Resources.HID_ActualRotaryValve, standardValveType);
				}
				m_RotaryValve3ActualPositionProperty.AuditLevel = AuditLevel.Audit | AuditLevel.AuditBeforeAndAfter; 
				m_RotaryValve3ActualPositionProperty.Update(0);	// Set rotaryvalve default position to 0 as the symbol only can be updated after unsupported condition is cleared

				// Default get and set are assigned last, after both position properties exist.
				m_RotaryValve3_Struct.DefaultGetProperty = m_RotaryValve3ActualPositionProperty;
				m_RotaryValve3_Struct.DefaultSetProperty = m_RotaryValve3PositionProperty;
			}
		}
	}
}

/*
 * Exposes a sequence object from an assembly loaded by reflection through the ISequence interface.
 * The constructor looks up the sequence and open-flag types by name and creates one instance.
 * After that, every property and method forwards to that instance by member name through the
 * ReflectionBase helpers, packing arguments into an object array and converting the boxed result
 * back. Rows cross the boundary as the reflected object held by an ISequenceRow, and rows read
 * back are wrapped in a new SequenceRowWrapper.
 */
using System;

namespace AcquisitionServiceEmulation.FileIO
{
	internal class SequenceWrapper: ReflectionBase, ISequence
	{
		/// <summary>
		/// Resolved once in the constructor so Open can build a value of the reflected enum.
		/// Assembly.GetType returns null when the name is not found, and Enum.ToObject then throws
		/// on the null type.
		/// </summary>
		private System.Type m_openFlagType = null;

		internal SequenceWrapper()
		{
			m_reflectedType = m_reflectedAssembly.GetType("BrimerelFisher.Foundation.IO.Sequence");
			m_openFlagType = m_reflectedAssembly.GetType("BrimerelFisher.Foundation.IO.OpenFlag");
			m_reflectedObject = Activator.CreateInstance(m_reflectedType);
		}

		#region Properties
		public int ColumnConfiguration
		{
			// The boxed result is unboxed straight to Int32, so any other underlying type throws
			// InvalidCastException instead of being converted.
			get { return (Int32)ExecuteGetProperty(m_reflectedObject, "ColumnConfiguration"); }
			set { ExecuteSetProperty(m_reflectedObject, "ColumnConfiguration", value); }
		}

		public int ErrorCode
		{
			get { return (Int32)ExecuteGetProperty(m_reflectedObject, "ErrorCode"); }
		}

		public string ErrorMessage
		{
			// Concatenating with an empty string turns a null result into an empty string and any
			// non-string value into its ToString text. The string getters in this wrapper
			// therefore never return null.
			get { return ((string)"") + ((Object)ExecuteGetProperty(m_reflectedObject, "ErrorMessage")); }
		}

		public string FileName
		{
			get { return ((string)"") + (ExecuteGetProperty(m_reflectedObject, "FileName")); }
		}

		public bool IsError
		{
			get { return GetBooleanFromComValue(ExecuteGetProperty(m_reflectedObject, "IsError")); }
		}

		public int RowCount
		{
			get { return (Int32)ExecuteGetProperty(m_reflectedObject, "RowCount"); }
		}

		public string TrayConfiguration
		{
			get { return ((string)"") + (ExecuteGetProperty(m_reflectedObject, "TrayConfiguration")); }
			set { ExecuteSetProperty(m_reflectedObject, "TrayConfiguration", value); }
		}

#endregion

		#region Methods
		public int AddRow(ISequenceRow row)
		{
			// The underlying object, not the wrapper, is passed, so the reflected method receives
			// its own row type. A null row throws NullReferenceException here.
			Object[] arguments = new Object[1] { row.ReflectedObject };
			Object res = ExecuteFunction(m_reflectedObject, "AddRow", arguments);
			return (Int32)res;
		}

		public void Close()
		{
			Object[] arguments = new Object[0] { };
			ExecuteFunction(m_reflectedObject, "Close", arguments);
		}

		public bool DeleteRow(int index)
		{
			Object[] arguments = new Object[1] { index };
			Object res = ExecuteFunction(m_reflectedObject, "DeleteRow", arguments);
			return GetBooleanFromComValue(res);
		}

		public Int16 GetColumnWidth(int index)
		{
			Object[] arguments = new Object[1] { index };
			Object res = ExecuteFunction(m_reflectedObject, "GetColumnWidth", arguments);
			// The reflected result must be boxed as a 16-bit integer for this unboxing to succeed,
			// while the index is passed as a 32-bit int.
			return (Int16)res;
		}

		public ISequenceRow GetRow(int index)
		{
			Object[] arguments = new Object[1] { index };
			Object res = ExecuteFunction(m_reflectedObject, "GetRow", arguments);
			// Each call returns a new wrapper around whatever the reflected call returned, with no
			// null check. Two calls for the same index therefore give two distinct wrapper
			// objects.
			return new SequenceRowWrapper() { ReflectedObject = res };
		}

		public Int16 GetTypeToColumnPosition(int index)
		{
			Object[] arguments = new Object[1] { index };
			Object res = ExecuteFunction(m_reflectedObject, "GetTypeToColumnPosition", arguments);
			return (Int16)res;
		}

		public string GetUserColumnLabel(int index)
		{
			Object[] arguments = new Object[1] { index };
			Object res = ExecuteFunction(m_reflectedObject, "GetUserColumnLabel", arguments);
			return ((string)"") + (res);
		}

		public bool InsertRow(int index, ISequenceRow row)
		{
			Object[] arguments = new Object[2] { index, row.ReflectedObject };
			Object res = ExecuteFunction(m_reflectedObject, "InsertRow", arguments);
			return GetBooleanFromComValue(res);
		}

		public bool Open(string name, OpenFlag flag)
		{
			// The local OpenFlag is converted to the reflected enum by its numeric value, so both
			// enums must give each flag the same number. For example, a local member worth 2
			// becomes whichever reflected member is worth 2, whatever its name.
			Object[] arguments = new Object[2] { name, System.Enum.ToObject(m_openFlagType, (int)flag) };
			Object res = ExecuteFunction(m_reflectedObject, "Open", arguments);
			return GetBooleanFromComValue(res);
		}

		public bool RemoveAll()
		{
			Object[] arguments = new Object[0] { };
			Object res = ExecuteFunction(m_reflectedObject, "RemoveAll", arguments);
			return GetBooleanFromComValue(res);
		}

		public bool Save()
		{
			Object[] arguments = new Object[0] { };
			Object res = ExecuteFunction(m_reflectedObject, "Save", arguments);
			return GetBooleanFromComValue(res);
		}

		public bool SetColumnWidth(int index, Int16 width)
		{
			Object[] arguments = new Object[2] { index, width };
			Object res = ExecuteFunction(m_reflectedObject, "SetColumnWidth", arguments);
			return GetBooleanFromComValue(res);
		}

		public bool SetTypeToColumnPosition(int index, Int16 position)
		{
			Object[] arguments = new Object[2] { index, position };
			Object res = ExecuteFunction(m_reflectedObject, "SetTypeToColumnPosition", arguments);
			return GetBooleanFromComValue(res);
		}

		public bool SetUserColumnLabel(int index, string label)
		{
			Object[] arguments = new Object[2] { index, label };
			Object res = ExecuteFunction(m_reflectedObject, "SetUserColumnLabel", arguments);
			return GetBooleanFromComValue(res);
		}

		public bool UpdateRow(int index, ISequenceRow row)
		{
			Object[] arguments = new Object[2] { index, row.ReflectedObject };
			Object res = ExecuteFunction(m_reflectedObject, "UpdateRow", arguments);
			return GetBooleanFromComValue(res);
		}

		#endregion
	}
}

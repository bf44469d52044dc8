/*
 * Wraps an internal column descriptor in a public value type, checking the property and display
 * names before building it. Internal helpers turn a sequence of these wrappers, or a plain list of
 * property names, into the descriptor list that the grid's Init takes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
	public struct ChannelGridColumnInfo
	{
		/// <summary>
		/// Both names must be non-empty: null or "" throws ArgumentNullException naming the
		/// parameter at fault.
		/// </summary>
		public ChannelGridColumnInfo(string propertyName, string displayName, bool addPhysicalUnitname)
		{
			if (string.IsNullOrEmpty(propertyName))
				throw new ArgumentNullException("propertyName");

			if (string.IsNullOrEmpty(displayName))
				throw new ArgumentNullException("displayName");

			m_WrappedInfo = new ChannelGridColumnInfoCore(propertyName, displayName, addPhysicalUnitname);
		}

		public ChannelGridColumnInfo(string propertyName, string displayName)
		{
			if (string.IsNullOrEmpty(propertyName))
				throw new ArgumentNullException("propertyName");

			if (string.IsNullOrEmpty(displayName))
				throw new ArgumentNullException("displayName");

			m_WrappedInfo = new ChannelGridColumnInfoCore(propertyName, displayName);
		}

		public string PropertyName
		{
			get { return m_WrappedInfo.PropertyName; }
		}

		public string DisplayName
		{
			get { return m_WrappedInfo.DisplayName; }
		}

		public bool DisplayPhysicalUnit
		{
			get { return m_WrappedInfo.DisplayPhysicalUnit; }
		}

		internal ChannelGridColumnInfoCore WrappedInfo
		{
			get { return m_WrappedInfo; }
		}

		/// <summary>
		/// Unwraps each element in input order into a new list; an empty sequence gives an empty
		/// list.
		/// </summary>
		internal static IList<ChannelGridColumnInfoCore> GetWrappedInfos(IEnumerable<ChannelGridColumnInfo> infos)
		{
			return new List<ChannelGridColumnInfoCore>(
				infos.Select((ChannelGridColumnInfo coreInfo) => { return coreInfo.WrappedInfo; })
				);
		}

		/// <summary>
		/// Builds descriptors straight from the names with a null display name, so the non-empty
		/// checks of the public constructors are not applied here; the result is an array.
		/// </summary>
		internal static IList<ChannelGridColumnInfoCore> GetWrappedInfos(IList<string> propertyNames)
		{
			return propertyNames.Select((string pn) => { return new ChannelGridColumnInfoCore(pn, null); }).ToArray();
		}

		private ChannelGridColumnInfoCore m_WrappedInfo;
	}
}

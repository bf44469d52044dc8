using System;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
	/// <summary>
	/// Contains event arguments to be passed when the list of commands changes.
	/// </summary>
	/// <seealso cref="CommandListGridControl">CommandListGridControl</seealso>
	public class CommandListChangedEventArgs : EventArgs
	{
		private int m_noCmds;
		private bool m_bInitialChange;

		/// <summary>
		/// The constructor is internal, so only this assembly raises this event with a count and an
		/// initial flag.
		/// </summary>
		internal CommandListChangedEventArgs(int number, bool bInitial)
		{
			m_noCmds = number;
			m_bInitialChange = bInitial;
		}

		/// <summary>
		/// Returns the number of commands in the list.
		/// </summary>
		public int NumberOfCommands
		{
			get
			{
				return m_noCmds;
			}
		}

		/// <summary>
		/// Returns whether the current event was caused by the initialization of the command list.
		/// </summary>
		public bool InitialChange
		{
			get
			{
				// Handlers can use this to tell the change made while the list is first filled
				// from later user edits.
				return m_bInitialChange;
			}
		}
	}
}

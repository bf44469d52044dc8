using System;

namespace Brimerel.LegacyMSDriver.Communication.Proxy
{
    /// <summary>
    /// Common state for one command: its CmdState, the raw Result, and how the call went. Result is
    /// object, so readers cast it themselves.
    /// </summary>
    interface ICommunicationCommand
    {
        /// <summary>
        /// Gets or sets the command state.
        /// </summary>
        /// <value>The state of the command.</value>
        CommandState CmdState
        {
            get;

            set;
        }
        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        /// <value>The result.</value>
        object Result
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the communication result.
        /// </summary>
        /// <value>The communication result.</value>
        VICommunicationResult CommunicationResult
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the communication exception.
        /// </summary>
        /// <value>The communication exception.</value>
        Exception CommunicationException
        {
            get;
            set;
        }
    }
}

// Stand-in for the host's answers to what the electrochemical detector editor plug-in (021) asks and the host
// implementation lacks here: whether a described channel is activated.
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;

namespace Mivotor.Chromeleon.DDK.V2.Host
{
    public partial class MethodQueries
    {
        public bool IsChannelActivated(IChannelDescription channel)
        {
            return IsChannelActivated(channel.Symbol);
        }
    }
}

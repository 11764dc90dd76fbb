// Declaration only: ChainLink is used as the element type of PedScript.chainLinks (PedScript.cs)
// and of the list helpers GetChainLinkCount/RemoveChainLinkAt (PedScript.11.cs); no member of it is
// used anywhere, so it has none yet.
namespace Combat
{
    public partial class PedScript
    {
        // TODO(part3)
        private partial class ChainLink
        {
        }
    }
}

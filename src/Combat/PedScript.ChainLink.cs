// Declaration only: ChainLink is used as the element type of PedScript.chainLinks (PedScript.cs)
// and of the list helpers GetChainLinkCount/RemoveChainLinkAt (PedScript.11.cs); no member of it is
// used anywhere, so it has none.
namespace Combat
{
    public partial class PedScript
    {
        private partial class ChainLink
        {
        }
    }
}

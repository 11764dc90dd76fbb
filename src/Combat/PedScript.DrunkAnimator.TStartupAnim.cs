// Declaration only: the start-up animations DrunkAnimator picks from (PedScript.14.cs, PedScript.15.cs).
// Values in the order the code lists them; no use implies other values.
namespace Combat
{
    public partial class PedScript
    {
        private partial class DrunkAnimator
        {
            private enum TStartupAnim
            {
                Drunk,
                VeryDrunk,
                runAndFall,
            }
        }
    }
}

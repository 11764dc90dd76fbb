namespace Combat
{
	public partial class PedScript
	{
		private partial class PedState
		{
			/// <summary>
			/// Holds two targets as untyped objects.
			/// </summary>
			public class ControllerLog
			{
				public object PrimaryTarget;

				public object SecondaryTarget;
			}
		}
	}
}

/*
 * Clears the session missions when it starts. On leaving for the cave it generates new missions
 * before raising OnLeaveKingdomToCave, so listeners already see them.
 */
using System.Runtime.CompilerServices;
using BelowTheStone;

public class KingdomManager : Singleton<KingdomManager>
{
	public event System.Action OnLeaveKingdomToCave;

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Start()
	{
		Game.SessionData.ClearMissions();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void LeaveKingdomToCave()
	{
		Game.SessionData.GenerateActiveMissions();
		this.OnLeaveKingdomToCave?.Invoke();
	}
}

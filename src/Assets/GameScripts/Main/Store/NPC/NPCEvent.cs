/// <summary>
/// NPC events: TAP_ANI_PLAY (0) and STOP_ANI (1).
/// </summary>
public enum NPCEvent
{
	TAP_ANI_PLAY,
	STOP_ANI,
}

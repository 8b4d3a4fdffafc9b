/*
 * Network message of top-ranked players; id slot 0 carries the total player count.
 */
using UnityEngine.Networking;

public class NETMsgTopRankIds : MessageBase
{
	public NetworkInstanceId netId;

	public int[] MsgTopRankIds;
	public string[] MsgTopRanknames;
	public int[] MsgTopRankballs;
	public NETMsgTopRankIds() {}	// explicitly defined parameterless ctor
}

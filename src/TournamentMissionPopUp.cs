/*
 * Pop-up that, before showing, fills its progress bar from the tournament mission held by the
 * shared mission manager.
 */
using UnityEngine;

public class TournamentMissionPopUp : PopUp
{
	public tk2dTextMesh missionDescriptionText;

	public tk2dUIProgressBar missionProgressBar;

	public tk2dTextMesh missionProgressText;

	public tk2dTextMesh missionRewardAmountText;

	protected override void PrepareBeforeShowPopUp()
	{
		base.PrepareBeforeShowPopUp();
		// Read on each preparation, so the bar shows progress as of this showing.
		this.missionProgressBar.Value = MonoSingleton<MissionManager>.Instance.TournamentMission.ProgressRatio;
	}
}

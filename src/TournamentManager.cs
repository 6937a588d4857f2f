/*
 * Tracks whether the player has joined the tournament and whether it has ended; joining sets the
 * tournament back to in progress, asks MissionManager for that day's mission and then notifies
 * subscribers.
 */
using System;

public class TournamentManager : MonoSingleton<TournamentManager>
{
    public enum PlayerStatus
    {
        NotJoint,
        Joined
    }

    public enum TournamentStatus
    {
        InProgress,
        Ended
    }

    public event Action OnJoinTournament;

    public PlayerStatus CurrentPlayerStatus { get; private set; }
    public TournamentStatus CurrentTournamentStatus { get; private set; }

    /// <summary>
    /// Before any join, the defaults NotJoint and InProgress make this false; it turns true only
    /// after EndTournament follows a join.
    /// </summary>
    public bool HasPlayerTournamentEnded
    {
        get { return CurrentPlayerStatus == PlayerStatus.Joined && CurrentTournamentStatus == TournamentStatus.Ended; }
    }

    /// <summary>
    /// Joins the tournament of the given day, which brings that day's tournament mission.
    /// </summary>
    public void JoinTournament(DateTime tournamentDate)
    {
        CurrentPlayerStatus = PlayerStatus.Joined;
        CurrentTournamentStatus = TournamentStatus.InProgress;
        // The mission is created before OnJoinTournament fires, so subscribers can already see it.
        MonoSingleton<MissionManager>.Instance.CreateTournamentMission(tournamentDate);
        if (OnJoinTournament != null)
        {
            OnJoinTournament();
        }
    }

    public void EndTournament()
    {
        CurrentTournamentStatus = TournamentStatus.Ended;
    }
}

using GooglePlayGames;
using GooglePlayGames.BasicApi;

/// <summary>
/// Game service over Google Play Games: sign-in of the local player, the score leaderboard and the
/// player's own best on it.
/// </summary>
public class GooglePlayGameService : ILTGameService
{
    public void Login(System.Action onSuccess, System.Action onFailed)
    {
        PlayGamesPlatform.Instance.Authenticate(status => (status == SignInStatus.Success ? onSuccess : onFailed)());
    }

    public void LoadSelfHighScore(System.Action<float> onLoadHighScore)
    {
        PlayGamesPlatform.Instance.LoadScore(GPGSIds.leaderboard_score, score => onLoadHighScore(score));
    }

    public bool ShowLeaderBoard()
    {
        return PlayGamesPlatform.Instance.ShowLeaderboardUI(GPGSIds.leaderboard_score);
    }

    public void PostScore(long score)
    {
        PlayGamesPlatform.Instance.ReportScore(score, GPGSIds.leaderboard_score);
    }
}

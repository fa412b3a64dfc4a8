/// <summary>
/// Declares game-service calls: callback login, high-score loading, leaderboard display and score
/// posting.
/// </summary>
public interface ILTGameService
{
    void Login(System.Action onSuccess, System.Action onFailed);
    void LoadSelfHighScore(System.Action<float> onLoadHighScore);
    bool ShowLeaderBoard();
    void PostScore(long score);
}

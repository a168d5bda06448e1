/*
 * Contract for reporting game events to analytics: errors with a severity, version upgrades,
 * purchases with price and receipt, level start, completion and failure, and game start and quit.
 */
namespace GALTARIO.Common.Service
{
    public interface IAnalytics
    {
        void Error(ErrorSeverity severity, string message);
        void GameUpgraded(string from, string to);
        void Purchase(string productId, string storeId, float price, string receipt);
        void LevelStarted(string levelId);
        void LevelCompleted(string levelId);
        void LevelGameOver(string levelId);
        void GameStart();
        void GameQuit();
    }
}

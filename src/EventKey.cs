/// <summary>
/// Keys passed to EventSystem.StartListening and StopListening, such as DamageOnBoss.
/// </summary>
public enum EventKey
{
    DamageOnBoss,
    DamageOnPlayer,
    EnemyDestroyed,
    GameOver,
    LearningPointsEnded,
    LearningPointsReset,
    LevelCompleted,
    NextWave,
    PlayerDestroy,
    RegenHP,
    StartGame,
    UpdateRagePoint
}

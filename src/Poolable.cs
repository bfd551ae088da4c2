/// <summary>
/// Keys for pooled objects: one hit-wave splash and five hit splashes.
/// </summary>
public enum Poolable
{
    SplashHitWave,
    SplashHit_1,
    SplashHit_2,
    SplashHit_3,
    SplashHit_4,
    SplashHit_5
}

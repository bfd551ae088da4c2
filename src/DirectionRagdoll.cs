/// <summary>
/// Directions named Up, Right and Left for a ragdoll.
/// </summary>
public enum DirectionRagdoll
{
    Up,
    Right,
    Left
}

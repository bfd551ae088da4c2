/// <summary>
/// Two kinds of blood, named Burst and Flows.
/// </summary>
public enum BloodType
{
    Burst,
    Flows
}

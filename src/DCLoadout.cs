/// <summary>
/// What the player takes into battle on the train.
/// </summary>
public class DCLoadout
{
}

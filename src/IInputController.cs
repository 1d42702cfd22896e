/// <summary>
/// Marks the components that feed input to a player; it asks for no members.
/// </summary>
public interface IInputController
{
}

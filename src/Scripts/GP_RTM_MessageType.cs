/// <summary>
/// Two-value choice between Reliable (0) and Unreliable (1) sending of a message.
/// </summary>
public enum GP_RTM_MessageType
{
	Reliable,
	Unreliable
}
